/*
 * Drives the host program through HostSession and checks the screens, prompts and platform calls
 * it logs, along with the server's state of the signed-in user. Each test opens its own TestGame
 * and host, and both are disposed by using. Until waits for text in the output, optionally after
 * sending a command first. Screen gives a snapshot of what is showing now. ServerUser reads the
 * user record from the server's private list by reflection. Most tests end by asserting that no
 * "Exception" appeared in the host's output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Notifications, deep links, the developer tools and the smaller prompts through the host program. The seeded
/// device-0013 has a system message, a login prompt, a full roster and a tired pitcher; device-0014 a strong team
/// with ten games and more.
/// </summary>
public class PromptTests
{
    /// <summary>The server's state of the user the device signs in to.</summary>
    static JObject ServerUser(TestGame game, string device)
    {
        // GetField reads the server's non-public users list, so renaming that field makes GetField
        // return null and GetValue throw here.
        var users = (List<JObject>)typeof(GameServer.Api).GetField("users", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.server.Api);
        // First throws if no user lists the device, so a device that was never seeded fails at
        // this point instead of returning null.
        return users.First(u => u["devices"].Any(d => (string)d == device));
    }

    /// <summary>device-0013 past its system message and login prompt to the menu, with Play back.</summary>
    static void PromptsUserToMenu(HostSession player)
    {
        // Each step waits for the next screen before clicking. The order is: OK on the system
        // message, Close on the login prompt, then the store hint.
        player.PassTitle();
        player.Until("button ButtonOK");
        player.Until("button ButtonClose", "click ButtonOK");
        player.Until("button storeFTE/fteStoreCloseButton", "click ButtonClose");
        // This is sent without a wait of its own, because the next Until already waits for the
        // menu's roster button.
        player.Send("click fteStoreCloseButton");
        player.Until("button rosterButton\n");
        player.Until("panel TeamManagementPanel", "click rosterButton");
        // The trailing newline makes the match end at the button's name, so a longer output line
        // that begins with the same text does not count.
        player.Until("button playGameButton\n", "click back/button");
    }

    [Fact]
    public void PushRegistrationSendsTheTokenAndLocalNotificationsAreScheduledAndCancelledAtLogout()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0013"))
        {
            player.PassTitle();
            // The text captured up to the updates panel holds the push registration and
            // notification lines logged during start-up.
            string start = player.Until("panel GameUpdatesPanel");
            // If the registration line is missing, Groups[1].Value is an empty string, which the
            // next assertion rejects.
            string token = Regex.Match(start, @"registration succeeded: (\S+)").Groups[1].Value;
            Assert.NotEqual("", token);
            Assert.Matches(@"scheduleNotification \d+ in \d+s \(at [^)]+\): Your team is waiting", start);
            // The rested-pitcher reminder has id 0, which is the id that logout is expected to
            // cancel at the end of this test.
            Assert.Matches(@"scheduleNotification 0 in \d+s \(at [^)]+\): Pitchers rested", start);
            // The token reaches the server after start-up, so this polls up to 100 times at 100 ms
            // (about 10 s) and stops once deviceToken is set.
            for (int i = 0; i < 100 && (string)ServerUser(game, "device-0013")["deviceToken"] == null; i++) Thread.Sleep(100);
            Assert.Equal(token, (string)ServerUser(game, "device-0013")["deviceToken"]);
            // Spaces are stripped so the match does not depend on how PlayerPrefs.json is
            // formatted; each value is stored as a type and a string.
            Assert.Contains("\"notifications.scheduled\":[\"int\",\"1\"]", File.ReadAllText(Path.Combine(game.Data, "PlayerPrefs.json")).Replace(" ", ""));

            player.Until("button ButtonClose", "click ButtonOK");
            player.Until("button storeFTE/fteStoreCloseButton", "click ButtonClose");
            player.Send("click fteStoreCloseButton");
            player.Until("button settingsButton\n");
            player.Until("button Button04LogOut", "click settingsButton");
            player.Until("button Bound/ButtonLogOut", "click Button04LogOut");
            // Confirming logout must cancel the scheduled notification with id 0.
            player.Until("cancelNotification 0", "click Bound/ButtonLogOut");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void TheSystemMessageAndTheLoginPromptShowOnceAndThePromptLinksToTheStore()
    {
        using (var game = new TestGame())
        {
            // The first session dismisses the system message and follows the prompt's store button
            // to the packs tab.
            using (var player = game.Host("device-0013"))
            {
                player.PassTitle();
                Assert.Contains("label systemMessage: Welcome back, coach! Leagues now start every Monday.", player.Until("button ButtonOK"));
                Assert.Contains("label title: Winter Sale", player.Until("button ButtonStore", "click ButtonOK"));
                player.Until("toggle Tabs/packsToggle: on", "click ButtonStore");
                Assert.DoesNotContain("Exception", player.Output);
            }
            // The second session uses the same TestGame and data, so whatever the first session
            // saved keeps both panels from showing again.
            using (var player = game.Host("device-0013"))
            {
                player.PassTitle();
                // By the time the store hint appears, the start-up panels would already have been
                // written to the output, so checking it afterwards is meaningful.
                player.Until("button storeFTE/fteStoreCloseButton");
                Assert.DoesNotContain("panel GameUpdatesPanel", player.Output);
                Assert.DoesNotContain("panel LoginPromptPanel", player.Output);
            }
        }
    }

    [Fact]
    public void AFullRosterBuysSpaceBeforeAGameAndATiredPitcherBuysStarts()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0013"))
        {
            PromptsUserToMenu(player);
            // Starting a game with a full roster (15 slots) offers more slots first.
            Assert.Contains("label inventoryMax: 15", player.Until("button ButtonInvSlot", "click playGameButton"));
            player.Until("5 MORE INVENTORY SLOTS FOR 10 GOLD", "click ButtonInvSlot");
            player.Until("label wins:", "click ButtonYes");
            // Buying 5 slots raises the server's maximum from 15 to 20.
            Assert.Equal(20, (int)ServerUser(game, "device-0013")["balance"]["maxInventorySize"]);

            // The tired pitcher's slot shows a button to buy starts.
            player.Until("button slotGrid/PitcherSlot00002/Available/Starts/ButtonBuyStarts", "click next/button");
            player.Until("label displayName: Energy Refill", "click ButtonBuyStarts");
            player.Until("PURCHASE THIS PITCHER STARTS PACK", "click pitcherEnergyPrefab(Clone)");
            player.Send("click ButtonYes");
            player.Until("label label: 135");
            // The pitcher bought for is in the server's second pitcher slot (index 1), whose
            // energy value is now 5.
            Assert.Equal(5, (int)ServerUser(game, "device-0013")["pitcherSlots"][1]["energyLastValue"]);
            Assert.Equal(135, (int)ServerUser(game, "device-0013")["balance"]["premium"]);
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void AWonGameAsksOnceForARatingThatGoesToTheReview()
    {
        // This uses a unique temporary folder, so parallel or repeated runs never share server
        // data; the finally block deletes it.
        string data = Path.Combine(Path.GetTempPath(), "game-tests-server-" + Guid.NewGuid().ToString("N"));
        // This copies the server's default data and replaces the disabled rateApp element with an
        // enabled one, so the rating prompt can appear after a win.
        TestGame.Copy(GameServer.Server.DefaultDataDir, data, "<rateApp enabled=\"false\"/>", "<rateApp enabled=\"true\"/>");
        try
        {
            using (var game = new TestGame(data))
            using (var player = game.Host("device-0014"))
            {
                player.ToMenu();
                player.Until("slider musicVolumeSlider", "click settingsButton");
                player.Until("button playGameButton\n", "click back/button");
                player.Until("label wins:", "click playGameButton");
                player.Until("panel StartingPitcherPanel", "click next/button");
                player.Until("panel StartingLineupPanel", "click next/button");
                player.Until("button ButtonQuickGame", "click ButtonPlay");
                player.Until("panel EndOfGameScorePanel", "click ButtonQuickGame");
                player.Until("panel EndOfGameEarningsPanel", "click nextButton");
                player.Until("button Button_Yes", "click nextButton");
                // Answering yes to the rating prompt must reach the Android review call.
                player.Until("[EtceteraAndroid] askForReviewNow 'Rate this game'", "click Button_Yes");
                player.Until("panel MenuPanel");
                // The review.complete flag saved in PlayerPrefs records that the review was asked
                // for.
                Assert.Contains("\"review.complete\":[\"int\",\"1\"]", File.ReadAllText(Path.Combine(game.Data, "PlayerPrefs.json")).Replace(" ", ""));
                Assert.DoesNotContain("Exception", player.Output);
            }
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void ALostConnectionWaitsForRetryAndGoesOn()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.ToMenu();
            player.Until("panel TeamManagementPanel", "click rosterButton");
            player.Until("button playGameButton\n", "click back/button");
            // Stopping the server before Play is clicked makes the request fail, which brings up
            // the retry button.
            game.server.Stop();
            player.Until("button ButtonRetry", "click playGameButton");
            // The server is back before Retry is clicked, so the same request now succeeds and the
            // next screen opens.
            game.server.Start();
            player.Until("label wins:", "click ButtonRetry");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void BackOnTheMenuAsksBeforeQuitting()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.ToMenu();
            // The back command on the menu opens the quit confirmation instead of quitting.
            player.Until("label message: Do you want to quit the game?", "back");
            player.Send("click ButtonNo");
            // This gives the panel a second to close, because Screen is a snapshot and not a wait.
            Thread.Sleep(1000);
            Assert.DoesNotContain("panel ConfirmationPanel", player.Screen());
            player.Until("label message: Do you want to quit the game?", "back");
            // Only a Yes on the second confirmation reaches Application.Quit.
            player.Until("Application.Quit", "click ButtonYes");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void DeepLinksOpenTheStoreAtStartAndWhileRunningAndAnUnknownOneIsIgnored()
    {
        const string players = "%7B%22linkType%22%3A%22store%22%2C%22category%22%3A%22Players%22%7D";
        const string packs = "%7B%22linkType%22%3A%22store%22%2C%22category%22%3A%22Packs%22%7D";
        const string unknown = "%7B%22linkType%22%3A%22nowhere%22%7D";
        using (var game = new TestGame())
        using (var player = game.Host("device-0001", "--deeplink", players))
        {
            player.PassTitle();
            player.Until("toggle Tabs/playersToggle: on");
            // The tab is moved to VIP first, so the running-time packs link has a visible change
            // to make.
            player.Until("toggle Tabs/vipToggle: on", "click vipToggle");
            // A link delivered while the program runs arrives as an OnOpenUrl application command.
            player.Until("toggle Tabs/packsToggle: on", "send ApplicationCommand OnOpenUrl " + packs);
            player.Until("ON DEEP LINK : {\"linkType\":\"nowhere\"}", "send ApplicationCommand OnOpenUrl " + unknown);
            // The packs tab is still on after the unknown link is logged, so that link changed
            // nothing.
            Assert.Contains("toggle Tabs/packsToggle: on", player.Screen());
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void TheConsoleRunsTypedCommands()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.ToMenu();
            // BackQuote opens the console.
            player.Until("button Run Command", "key BackQuote");
            // Capture has to be on before commands are run.
            player.Until("toggle Capture?: on", "gui Capture?");
            Action<string> run = command =>
            {
                // The on-screen keyboard opens on the frame after the button is pressed.
                player.Until("keyboard open", "gui Run Command");
                player.Send("keyboard " + command);
            };
            run("timescale 0.5");
            player.Until("box Info: Setting timeScale to 0.5");
            run("framerate 30");
            player.Until("box Info: Setting target frame rate to 30");
            // The local-push command schedules notification 99.
            run("push local now");
            player.Until("[EtceteraAndroid] scheduleNotification 99 in ");
            run("gp on");
            player.Until("[PlayGameServices] authenticate");
            player.Send("key BackQuote");
            // After BackQuote closes the console, this waits half a second before the Screen
            // snapshot is checked.
            Thread.Sleep(500);
            Assert.DoesNotContain("window Log", player.Screen());
            // The console's level filter caption contains the word Exception, so that text is
            // removed before the check.
            Assert.DoesNotContain("Exception", player.Output.Replace("Info | Warning | Error | Exception", ""));
        }
    }

    [Fact]
    public void TheDebugPanelTogglesAndStartsTheBattingTestWithItsPresets()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001"))
        {
            player.ToMenu();
            // Shift+Slash opens the debug panel at its Misc section; three clicks on
            // Button_Section cycle back round to Misc.
            player.Until("label sectionLabel: Misc Section", "key LeftShift Slash");
            player.Until("label sectionLabel: Batting Debug Section", "click Button_Section");
            player.Until("label sectionLabel: Reflection Set Value Section", "click Button_Section");
            player.Until("label sectionLabel: Misc Section", "click Button_Section");
            player.Until("panel InGameBattingPanel", "click Button_BattingTest");
            // The same keys close the panel again while the batting test is running.
            player.Send("key LeftShift Slash");
            Thread.Sleep(500);
            Assert.DoesNotContain("panel DebugPanel", player.Screen());
            player.Until("label labelLabel: Strike Chance", "click settingsButton");
            // Opening the batting test settings writes BattingTestSettings.json into the game's
            // data folder.
            Assert.True(File.Exists(Path.Combine(game.Data, "BattingTestSettings.json")));
            // Preset 2 sets the strike chance to 0.70.
            player.Until("label valueLabel: 0.70", "click Preset2");
            player.Until("panel InGameBattingPanel", "click ButtonOK");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }

    [Fact]
    public void TheOutcomeTestScenePlaysOutcomesOneAfterAnother()
    {
        using (var game = new TestGame())
        using (var player = game.Host("device-0001", "--scene", "OutcomeTest"))
        {
            var clock = Stopwatch.StartNew();
            // The scene may not accept commands at first, so the command is resent every half
            // second for up to 60 s until it is acknowledged.
            while (!player.Output.Contains("sent None to PlayOutcomeCommand") && clock.Elapsed.TotalSeconds < 60)
            {
                player.Send("send PlayOutcomeCommand None");
                Thread.Sleep(500);
            }
            // If the loop ran out of time without an acknowledgement, this wait is where the test
            // fails.
            player.Until("sent None to PlayOutcomeCommand");
            // Q ends the play; the next pitch is played at once.
            player.Send("key Q");
            // This gives the next pitch a second to begin before the next outcome is sent.
            Thread.Sleep(1000);
            player.Until("sent None to PlayOutcomeCommand", "send PlayOutcomeCommand None");
            Assert.DoesNotContain("Exception", player.Output);
        }
    }
}
