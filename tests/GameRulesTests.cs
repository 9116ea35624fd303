/*
 * Checks the in-game rules against ApplicationSession's singleton, which the static logic classes
 * read. NewGame builds two nine-player teams, with the user's team at home, and installs the game
 * as the active session. Play builds a PlaySummary for whoever is at bat. Apply sends that play
 * through PlayLogic's steps in the order a batch needs: new batch, pre-play update, post-play
 * update, next play. Other tests set only the session fields they need, such as pitcher-slot
 * settings, the win-streak table or the intervention config, and then read the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Game;
using Baseball.DAO.League;
using Baseball.DAO.Results;
using Xunit;

/// <summary>The rules a game rests on: applying plays, the end of a half inning and of the game, who bats, energy, streak bonus.</summary>
public class GameRulesTests
{
    /// <summary>
    /// The user's team is at home as 100; the opponent is away as 500.
    /// </summary>
    const long UserTeamId = 100, OpponentTeamId = 500;

    /// <summary>
    /// Nine players with consecutive ids from firstPlayer, in the same order for batting and
    /// fielding, and the first player pitches. For example, Team(500, 101) holds players 101 to
    /// 109.
    /// </summary>
    static GameTeam Team(long teamId, long firstPlayer)
    {
        var team = new GameTeam { teamId = teamId, players = new List<GamePlayer>(), battingLineup = new List<long>(), fieldingLineup = new List<long>(),
            arcadeBatters = new List<long>(), bench = new List<long>(), inningRuns = new List<int>(), pitcher = new Pitcher { playerId = firstPlayer } };
        for (long id = firstPlayer; id < firstPlayer + 9; id++)
        {
            team.players.Add(new GamePlayer { id = id, teamId = teamId });
            team.battingLineup.Add(id);
            team.fieldingLineup.Add(id);
        }
        return team;
    }

    /// <summary>The user's team at home against the opponent, with the runs of the innings before this half inning.</summary>
    static Game NewGame(int inning, InningFrame frame, int homeRuns, int awayRuns)
    {
        ApplicationSession.Init();
        // The active user's team id marks the home team as the user's, which IsUserTeamBatting and
        // DidUserTeamWin depend on.
        ApplicationSession.Instance.activeUser = new User { team = new TeamResult { teamId = UserTeamId } };
        var game = new Game
        {
            interactiveState = new InteractiveGameState(), state = GameState.Started,
            homeTeam = Team(UserTeamId, 1), awayTeam = Team(OpponentTeamId, 101),
            inning = new Inning { number = inning, frame = frame, batter = new Batter { playerId = frame == InningFrame.Top ? 101 : 1 } }
        };
        // inningRuns holds one entry for all earlier innings, then a 0 for the half being played,
        // and only the batting team gets that 0. For example, NewGame(9, Top, 3, 2) gives home [3]
        // and away [2, 0].
        game.homeTeam.inningRuns.Add(homeRuns);
        game.awayTeam.inningRuns.Add(awayRuns);
        (frame == InningFrame.Top ? game.awayTeam : game.homeTeam).inningRuns.Add(0);
        ApplicationSession.Instance.activeGameSession = new GameSession { game = game };
        return game;
    }

    /// <summary>
    /// The last entry of the batting team's runs is replaced with runsThisInning, so that value is
    /// the half inning's total, not the runs on this play.
    /// </summary>
    static PlaySummary Play(Game game, int outs, int runsThisInning)
    {
        GameTeam batting = GameLogic.BattingTeam;
        var runs = new List<int>(batting.inningRuns);
        runs[runs.Count - 1] = runsThisInning;
        return new PlaySummary
        {
            inningNumber = game.inning.number, inningFrame = game.inning.frame, batter = batting.CurrentBatter.id, pitcher = GameLogic.FieldingTeam.fieldingLineup[0],
            battingLineup = new List<long>(batting.battingLineup), outCount = outs, runs = runs, endsPlateAppearance = true,
            runnersScoring = new List<long>(), batterStats = new BatterStatsResult(), pitcherStats = new PitchingStatsResult()
        };
    }

    static void Apply(PlaySummary play)
    {
        // Each Apply runs a batch holding just this one play.
        PlayLogic.NewBatch(new PrepareGameSimResult { plays = new List<PlaySummary> { play } });
        PlayLogic.PrePlayGameStateUpdate();
        PlayLogic.PostPlayGameStateUpdate();
        PlayLogic.NextPlay();
    }

    [Fact]
    public void TheThirdOutHandsTheBatToTheOtherTeamAndTheBatchIsKeptUntilCommitted()
    {
        Game game = NewGame(1, InningFrame.Top, 0, 0);
        Assert.False(GameLogic.IsUserTeamBatting);
        Apply(Play(game, 1, 0));
        // After one out, the next batter in the away lineup, 102, follows 101.
        Assert.Equal(102, game.inning.batter.playerId);
        Assert.True(PlayLogic.HasUncommittedPlays);
        // The third out, with 2 runs in the half, ends the top half. Home gets a fresh 0 entry,
        // away's runs read [0, 2], and the home leadoff hitter, player 1, comes up.
        Apply(Play(game, 3, 2));
        Assert.Equal(InningFrame.Bottom, game.inning.frame);
        Assert.True(GameLogic.IsUserTeamBatting);
        Assert.Equal(new[] { 0, 0 }, game.homeTeam.inningRuns);
        Assert.Equal(new[] { 0, 2 }, game.awayTeam.inningRuns);
        Assert.Equal(1, game.inning.batter.playerId);
        PlayLogic.CommitPlays();
        Assert.False(PlayLogic.HasUncommittedPlays);
        Assert.False(PlayLogic.PlaysRemaining);
    }

    [Fact]
    public void FromTheNinthTheGameEndsWhenTheHomeTeamLeadsOrATiedInningIsOver()
    {
        Game game = NewGame(9, InningFrame.Top, 3, 2);
        // Home leads 3 to 2 after three outs in the top of the ninth, so the bottom half is not
        // played and the user's home team wins.
        Apply(Play(game, 3, 0));
        Assert.Equal(GameState.Finished, game.state);
        Assert.True(GameLogic.DidUserTeamWin);

        game = NewGame(9, InningFrame.Top, 2, 2);
        // The away team goes ahead 3 to 2, so the bottom of the ninth is played. Two home runs
        // there make it 4 to 3, and the game ends with only one out.
        Apply(Play(game, 3, 1));
        Assert.Equal(GameState.Started, game.state);
        Apply(Play(game, 1, 2));
        Assert.Equal(GameState.Finished, game.state);

        game = NewGame(8, InningFrame.Bottom, 0, 5);
        // Going ahead 6 to 5 in the bottom of the eighth does not end the game before the ninth.
        Apply(Play(game, 0, 6));
        Assert.Equal(GameState.Started, game.state);
    }

    [Fact]
    public void TheUsersActiveBatterComesUpToBatAndATieGoesToTheAwayTeam()
    {
        Game game = NewGame(1, InningFrame.Bottom, 0, 0);
        game.homeTeam.arcadeBatters.Add(2);
        // With atBatCount at 0, the leadoff hitter, player 1, is up. At 1 the second spot, arcade
        // batter 2, is up, although inning.batter stays 1.
        Assert.False(GameLogic.IsArcadeBatterUp);
        game.homeTeam.atBatCount = 1;
        Assert.True(GameLogic.IsArcadeBatterUp);
        // At 0 to 0, the winning team is the away team.
        Assert.Equal(OpponentTeamId, GameLogic.WinningTeam.teamId);
    }

    [Fact]
    public void APitchersStartsComeBackOnePerPeriodUpToTheCap()
    {
        ApplicationSession.Init();
        ApplicationSession.Instance.pitcherSlotSettings = new PitcherSlotSettingsResult { cap = 5, regenPeriodMinutes = 30 };
        // Started 65 minutes ago with 30-minute periods, the slot has two full periods, so 2 + 2 =
        // 4.
        var slot = new PitcherSlotResult { energyLastValue = 2, startTime = DateTime.UtcNow.AddMinutes(-65) };
        Assert.Equal(4, slot.GetPitcherEnergy());
        // After 200 minutes there are six periods, 2 + 6 = 8, which is capped at 5.
        slot.startTime = DateTime.UtcNow.AddMinutes(-200);
        Assert.Equal(5, slot.GetPitcherEnergy());
        // A value already above the cap stays as it is: 7, not 5.
        slot.energyLastValue = 7;
        Assert.Equal(7, slot.GetPitcherEnergy());
    }

    [Fact]
    public void AWinStreakEarnsTheBonusOfTheHighestStreakItReached()
    {
        ApplicationSession.Init();
        // The keys are the streak lengths at which each bonus starts. A streak of 2 gets nothing,
        // 3 and 4 get 0.1, and 5 and 8 get 0.25.
        ApplicationSession.Instance.settings = new SystemSettingsResult { leagueWinStreakBonusPoints = new Dictionary<string, double> { { "3", 0.1 }, { "5", 0.25 } } };
        var summary = new GameSummaryResult { leagueMember = new LeagueGroupMember() };
        ApplicationSession.Instance.activeGameSession = new GameSession { gameSummary = summary };
        var bonus = new Dictionary<int, double>();
        foreach (int streak in new[] { 2, 3, 4, 5, 8 })
        {
            summary.leagueMember.winStreakCount = streak;
            bonus[streak] = EndOfGameLogic.WinStreakBonus;
        }
        Assert.Equal(new[] { 0, 0.1, 0.1, 0.25, 0.25 }, bonus.Values.ToArray());
    }

    [Fact]
    public void TheManagerSpeaksUpOnceAnInningWhenTheUsersTeamBatsInTheRightSpot()
    {
        // The intervention rules are read from the config file copied beside the test binaries.
        var config = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "Config", "interventionConfig.xml"));
        InterventionConfig.Instance = XmlHelper.ParseXml<InterventionConfig>(config, null);
        Game game = NewGame(3, InningFrame.Bottom, 0, 0);
        ApplicationSession.Instance.settings = new SystemSettingsResult { homerunMeterMax = 100 };
        // In the bottom of the third at 0 to 0 with the bases empty, the manager has nothing to
        // say. Loading the bases brings the bases-loaded message.
        Assert.Null(InterventionLogic.ManagerHasSomethingToSay());
        game.inning.onFirst = new Runner { playerId = 3 };
        game.inning.onSecond = new Runner { playerId = 4 };
        game.inning.onThird = new Runner { playerId = 5 };
        Assert.StartsWith("Bases loaded", InterventionLogic.ManagerHasSomethingToSay().message);
        // Once an intervention is marked shown, nothing more is said in this inning.
        InterventionLogic.MarkInterventionShown();
        Assert.Null(InterventionLogic.ManagerHasSomethingToSay());

        game = NewGame(8, InningFrame.Bottom, 1, 2);
        ApplicationSession.Instance.settings = new SystemSettingsResult { homerunMeterMax = 100 };
        game.inning.onSecond = new Runner { playerId = 4 };
        // Trailing 1 to 2 in the bottom of the eighth, with a runner on second, brings the
        // tying-run message. Leading 5 to 2, or the opponent batting in the top half, brings
        // nothing.
        Assert.StartsWith("Tying run", InterventionLogic.ManagerHasSomethingToSay().message);
        game.homeTeam.inningRuns[0] = 5;
        Assert.Null(InterventionLogic.ManagerHasSomethingToSay());
        game.inning.frame = InningFrame.Top;
        game.homeTeam.inningRuns[0] = 1;
        Assert.Null(InterventionLogic.ManagerHasSomethingToSay());
    }
}
