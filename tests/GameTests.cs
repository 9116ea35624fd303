/*
 * Plays whole games through the host program by reading each screen as a text listing of panels,
 * labels and buttons, and by sending clicks to it. ToTheLineup, NoActiveBatters and Simulate are
 * shared with the other host tests. They bring a seeded team to its lineup, switch every active
 * batter off, and run the game fast to a chosen panel. The tests then read the score, earnings and
 * menu listings, or start the host again on the same device to see a game resumed or abandoned.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>Games played through the host program: pre-game, a simulated game, a quick game, abandon and resume.</summary>
public class GameTests
{
    /// <summary>The seeded team from its first menu to the starting lineup, through opponent and pitcher.</summary>
    internal static void ToTheLineup(HostSession player)
    {
        player.PassTitle();
        // The store pop-up shown on the first menu is closed before anything else is clicked.
        player.Until("button storeFTE/fteStoreCloseButton");
        player.Send("click fteStoreCloseButton");
        // Play comes back when the menu is entered again.
        player.Until("button rosterButton\n");
        player.Until("panel TeamManagementPanel", "click rosterButton");
        player.Until("button playGameButton\n", "click back/button");
        player.Until("button opponentTeamButton", "click playGameButton");
        player.Until("label wins:");
        player.Until("panel StartingPitcherPanel", "click next/button");
        player.Until("panel StartingLineupPanel", "click next/button");
    }

    /// <summary>Toggles the active batters off, watching their count, so that the whole game is simulated.</summary>
    internal static void NoActiveBatters(HostSession player)
    {
        // Waits 300 ms so the label can update, then reads the active-batter count. If the label
        // is missing, the empty group makes int.Parse throw.
        int Count()
        {
            Thread.Sleep(300);
            return int.Parse(Regex.Match(player.Screen(), @"selectedBattersLabel: (\d+)").Groups[1].Value);
        }
        int count = Count();
        // Tries grid entries 0010 to 0018. If a click does not lower the count, it has switched a
        // batter on, so a second click undoes it. For example, at 3, a click that gives 4 is
        // clicked again to return to 3.
        for (int i = 10; i < 19 && count > 0; i++)
        {
            player.Send("click entryGrid/00" + i + "/ActiveBatterBGButton");
            int after = Count();
            if (after >= count)
            {
                player.Send("click entryGrid/00" + i + "/ActiveBatterBGButton");
                after = Count();
            }
            count = after;
        }
        Assert.Equal(0, count);
    }

    /// <summary>All batters simulated, the game played fast until the panel shows; the bench coach and the manager play on.</summary>
    internal static void Simulate(HostSession player, string until)
    {
        NoActiveBatters(player);
        player.Until("button ButtonNormalGame", "click ButtonPlay");
        player.Until("panel InGameSimulationPanel", "click ButtonNormalGame");
        player.Until("timeLabel: FAST", "click ButtonSpeed");
        string screen = "";
        // Polls every 500 ms, at most 400 times. Pitching and batting pause panels are resumed and
        // manager decisions are declined, so the game plays on by itself.
        for (int i = 0; i < 400 && !screen.Contains("panel " + until); i++)
        {
            if (screen.Contains("panel PausePitchingPanel") || screen.Contains("panel PauseBattingPanel")) player.Send("click ButtonPause");
            if (screen.Contains("panel ManagerDecisionPanel")) player.Send("click noClick");
            Thread.Sleep(500);
            screen = player.Screen();
        }
        player.Until("panel " + until);
    }

    static int Hits(string listing)
    {
        // Sums every hits label in the listing, one per team line.
        return Regex.Matches(listing, @"label hits: (\d+)").Sum(m => int.Parse(m.Groups[1].Value));
    }

    [Fact]
    public void ASimulatedGameRunsToItsEndAndPaysOut()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            ToTheLineup(player);
            Simulate(player, "EndOfGameScorePanel");
            string score = player.Until("button ButtonNext");
            Assert.Contains("label inningsLabel: ", score);
            // The box score holds this game's lines: both teams' hits add up to the line score's.
            string details = player.Until("button closeButton", "click ButtonDetails");
            // The details listing is cut at its last details panel, so hits shown on earlier
            // screens are not counted twice.
            Assert.Equal(Hits(score), Hits(details.Substring(details.LastIndexOf("panel EndOfGameDetailsPanel"))));
            player.Until("button ButtonNext", "click closeButton");
            player.Until("panel EndOfGameEarningsPanel", "click nextButton");
            string earned = player.Until("label totalCoins: ");
            player.Until("panel MenuPanel", "click nextButton");
            string menu = player.Until("label xpProgressLabel: ");
            // The balance is no longer the seeded 25,000, so the game paid out.
            Assert.DoesNotContain("label softCurrency: 25,000", menu);
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void AQuickGameIsUnlockedWithCreditsEndsAtOnceAndRaisesTheLevel()
    {
        // The seeded team is 10 XP short of its next level.
        var data = Path.Combine(Path.GetTempPath(), "game-tests-data-" + System.Guid.NewGuid().ToString("N"));
        // The copy raises the seeded XP, and the game runs on this copy, so the shared default
        // data is not changed.
        TestGame.Copy(GameServer.Server.DefaultDataDir, data, "\"xpEarnedThisLevel\": 400", "\"xpEarnedThisLevel\": 990");
        using (var game = new TestGame(data))
        using (var player = game.Host("device-0001"))
        {
            ToTheLineup(player);
            player.Until("button ButtonQuickGame", "click ButtonPlay");
            player.Until("label priceLabel: 20", "click ButtonQuickGame");
            player.Until("panel EndOfGameScorePanel", "click ButtonOK");
            player.Until("panel EndOfGameEarningsPanel", "click nextButton");
            player.Until("panel EndOfGameLevelUpPanel", "click nextButton");
            player.Until("panel MenuPanel", "click collectButton");
            player.Until("label premiumCurrency: 130");
            player.Until("label level: 4");
            Assert.DoesNotContain("Exception", player.Output);
        }
        // The temporary copy is removed once the host and game have been disposed.
        Directory.Delete(data, true);
    }

    [Fact]
    public void AGameLeftRunningIsResumedAtTheNextStartAndLostWhenAbandoned()
    {
        using (var game = new TestGame())
        {
            using (var player = game.Host("device-0001"))
            {
                ToTheLineup(player);
                player.Until("button ButtonNormalGame", "click ButtonPlay");
                player.Until("panel GameLoaderPanel", "click ButtonNormalGame");
                // A link that comes while the game loads asks first; declined, the game goes on.
                player.Until("OUTSIDE LINK", "send ApplicationCommand OnOpenUrl %7B%22linkType%22%3A%22store%22%2C%22category%22%3A%22Packs%22%7D");
                player.Until("panel InGameSimulationPanel", "click ButtonNo");
            }
            // A new host on the same device is a fresh start, which offers to resume the
            // unfinished game.
            using (var player = game.Host("device-0001"))
            {
                player.PassTitle();
                player.Until("label title: RESUME GAME");
                player.Until("panel InGameSimulationPanel", "click ButtonYes");
                // Going back during the game asks to quit, and confirming abandons it.
                player.Until("label title: QUIT GAME", "back");
                player.Until("panel MenuPanel", "click ButtonYes");
                Assert.DoesNotContain("Exception", player.Output);
            }
            using (var player = game.Host("device-0001"))
            {
                player.PassTitle();
                player.Until("panel MenuPanel");
                // After the abandon, the next start offers no resume.
                Assert.DoesNotContain("RESUME GAME", player.Output);
            }
        }
    }
}
