/*
 * Plays friendly and revenge games through the host program, then checks the friendly-game rules
 * directly against the session singleton. Each integration test owns one TestGame, and its device
 * sessions are opened one after another, so each device sees what the previous session left on the
 * server. Between sessions, server calls set up or read back state as JSON. The rules test must
 * fill ApplicationSession's settings and active game before it reads the static properties of
 * GameLogic and FriendLogic.
 */
using System;
using System.Threading;
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Friendly games between two friends' devices (the challenger plays to the hand-off, the friend to the end) and a
/// league revenge game, through the host program; then the friendly rules the jobs rest on.
/// </summary>
public class FriendlyGameTests
{
    [Fact]
    public void AFriendlyGameIsChallengedHandedOffAcceptedAndItsRewardCollected()
    {
        using (var game = new TestGame())
        {
            // The friendship is made through server calls before any menu opens, so the friends
            // list already holds the other team when the first session starts. The extra argument
            // begins with a comma, so it is appended to the call's other JSON fields.
            game.Call("device-0002", "sendFriendship", ",\"teamId\":100");
            game.Call("device-0001", "acceptFriendship", ",\"teamId\":1201");
            using (var hawks = SocialTests.Menu(game, "device-0001"))
            {
                hawks.Until("label teamNamePlayer: Lakeside Loons", "click friendsButton");
                hawks.Until("button ButtonChallenge", "click friend2/actionsSection/actionsButton");
                hawks.Until("panel StartingPitcherPanel", "click ButtonChallenge");
                hawks.Until("panel StartingLineupPanel", "click next/button");
                // The challenger simulates only up to the hand-off panel: its half of the game
                // ends there and the rest is left to the friend.
                GameTests.Simulate(hawks, "FriendlyGameHandoffPanel");
                hawks.Until("label opponentName: Your half is played: now it is Lakeside Loons's turn!");
                hawks.Until("panel MenuPanel", "click ButtonContinue");
                Assert.DoesNotContain("Exception", hawks.Output);
            }
            using (var loons = SocialTests.Menu(game, "device-0002"))
            {
                // The Bay Pilots' seeded game comes first in the list; the Hawks' is the Loons' turn too.
                loons.Until("label teamNamePlayer: Harbor Hawks", "click friendsButton");
                // It is the friend's turn, so the friend's action button reads Play.
                loons.Until("label gameStateLabel: Play", "click friend2/actionsSection/actionsButton");
                // The friend goes straight to a friendly-game lineup panel, with no
                // starting-pitcher step.
                loons.Until("panel StartingLineupFriendGamePanel", "click ButtonChallenge");
                // The lineup opens with three active batters; Simulate then switches them off.
                loons.Until("label selectedBattersLabel: 3");
                GameTests.Simulate(loons, "EndOfGameScorePanel");
                // Up to ten clicks on nextButton pass the end-of-game panels until the menu shows.
                // The bound stops the loop if the menu never comes, and the wait on the next line
                // then decides the test.
                for (int i = 0; i < 10 && !loons.Screen().Contains("panel MenuPanel"); i++) loons.Send("click nextButton");
                loons.Until("panel MenuPanel");
                Assert.DoesNotContain("Exception", loons.Output);
            }
            using (var hawks = SocialTests.Menu(game, "device-0001", false))
            {
                hawks.Until("label teamNamePlayer: Lakeside Loons", "click friendsButton");
                // The RESULTS header on the challenger's side shows that the friend has finished
                // the game.
                hawks.Until("label scoreHeader: RESULTS", "click friend2/actionsSection/actionsButton");
                hawks.Until("label freeStarts: 1 / 1", "click ButtonChallenge");
                Assert.DoesNotContain("Exception", hawks.Output);
            }
            var data = game.Call("device-0001", "getInitialData")["result"];
            // Either of the two balances is accepted. A pendingFriendlyGames count of zero shows
            // the reward was collected and no friendly game is left waiting.
            Assert.Contains((long)data["balance"]["basic"], new long[] { 25100, 25250 });
            Assert.Equal(0, (int)data["pendingFriendlyGames"]);
        }
    }

    [Fact]
    public void ARevengeGameStartsFromLeaguesAgainstTheTeamThatWon()
    {
        using (var game = new TestGame())
        {
            // Last week's place is collected first, so the leagues open on this week.
            game.Call("device-0002", "collectLeaguePositionRewards", ",\"id\":201201");
            using (var loons = SocialTests.Menu(game, "device-0002"))
            {
                loons.Until("button RevengeGames/Game1/RecentGameEntry/rematchButton", "click leaguesButton");
                loons.Send("click revengeGamesToggle");
                // The rematch click is repeated, one second apart and at most 20 times, until the
                // head-to-head teams panel shows.
                for (int i = 0; i < 20 && !loons.Screen().Contains("panel H2HTeamsPanel"); i++)
                {
                    loons.Send("click RevengeGames/Game1/RecentGameEntry/rematchButton");
                    Thread.Sleep(1000);
                }
                loons.Until("panel StartingPitcherPanel", "click next/button");
                loons.Until("panel StartingLineupPanel", "click next/button");
                // With every active batter off, the whole game is simulated.
                GameTests.NoActiveBatters(loons);
                loons.Until("button ButtonNormalGame", "click ButtonPlay");
                loons.Until("panel InGameSimulationPanel", "click ButtonNormalGame");
                Assert.DoesNotContain("Exception", loons.Output);
            }
            // The game just started is found as the resumable game and read back through
            // resumeGame.
            string gameId = (string)game.Call("device-0002", "getInitialData")["result"]["resumableGameId"];
            var resumed = game.Call("device-0002", "resumeGame", ",\"gameId\":\"" + gameId + "\"")["result"]["game"];
            // The resumed game records the rematch id 9000, which is the same history id refused
            // below.
            Assert.Equal(9000, (long)resumed["interactiveState"]["rematchId"]);
            Assert.Equal(1211, (long)resumed["awayTeam"]["teamId"]);
            var league = game.Call("device-0002", "getLeagueData")["result"];
            // After the rematch is used, two revenges remain this week. The first recent game no
            // longer offers a rematch, and starting it again returns error 1062.
            Assert.Equal(2, (int)league["thisWeekCurrentMember"]["numRevengesRemaining"]);
            Assert.False((bool)league["recentGames"][0]["isRematchAvailable"]);
            Assert.Equal(1062, (int)game.Call("device-0002", "startRematch", ",\"gameHistoryId\":9000")["error"]["code"]);
        }
    }

    // ---- the rules the jobs rest on ----

    static FriendlyGameResult Friendly(FriendlyGameClientState state)
    {
        // Only the state is set, which is all the FriendLogic checks below read.
        return new FriendlyGameResult { state = state };
    }

    [Fact]
    public void AFriendlyGameIsHandedOffAtItsInningAndItsRewardCollectedOnceOver()
    {
        ApplicationSession.Init();
        var s = ApplicationSession.Instance;
        // The hand-off inning comes from settings: with 5 here, FriendLogic.TurnoverInning is 5.
        s.settings = new SystemSettingsResult { friendlyHandoffInning = 5 };
        var state = new InteractiveGameState { gameType = GameType.Friendly, friendlyGameState = FriendlyGameState.FirstHalf };
        s.activeGameSession = new GameSession { game = new Baseball.DAO.Game.Game { interactiveState = state, inning = new Inning { number = 4 } } };
        Assert.Equal(5, FriendLogic.TurnoverInning);
        // In the first half at inning 4, below the hand-off inning of 5, there is no hand-off. At
        // inning 5 there is a hand-off, and the game counts as over on this device.
        Assert.False(GameLogic.ShouldHandOffFriendlyGame);
        s.activeGameSession.game.inning.number = 5;
        Assert.True(GameLogic.ShouldHandOffFriendlyGame);
        Assert.True(GameLogic.IsGameOver);
        // The friend's half is played on to the end, and the game resolved after it.
        state.friendlyGameState = FriendlyGameState.SecondHalf;
        // In the second half the hand-off check is false and the game is to be resolved instead.
        Assert.False(GameLogic.ShouldHandOffFriendlyGame);
        Assert.True(FriendLogic.ShouldResolveFriendlyGame);

        // Rewards can be collected only in the Collect and Expired states. A null result and a
        // Waiting game cannot be collected.
        Assert.False(FriendLogic.CanCollectFriendlyGameRewards(null));
        Assert.False(FriendLogic.CanCollectFriendlyGameRewards(Friendly(FriendlyGameClientState.Waiting)));
        Assert.True(FriendLogic.CanCollectFriendlyGameRewards(Friendly(FriendlyGameClientState.Collect)));
        Assert.True(FriendLogic.CanCollectFriendlyGameRewards(Friendly(FriendlyGameClientState.Expired)));
        // A friend has a pending action only when their game is in PlayTurn or Collect. A friend
        // with no game, or with a Waiting game, has none.
        Assert.False(FriendLogic.HasPendingGameActionForFriend(new FriendResult()));
        Assert.False(FriendLogic.HasPendingGameActionForFriend(new FriendResult { friendlyGame = Friendly(FriendlyGameClientState.Waiting) }));
        Assert.True(FriendLogic.HasPendingGameActionForFriend(new FriendResult { friendlyGame = Friendly(FriendlyGameClientState.PlayTurn) }));
        Assert.True(FriendLogic.HasPendingGameActionForFriend(new FriendResult { friendlyGame = Friendly(FriendlyGameClientState.Collect) }));
    }
}
