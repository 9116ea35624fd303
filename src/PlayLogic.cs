/*
 * Plays back a batch of pre-simulated plays against the live game held in
 * ApplicationSession.Instance.activeGameSession, which is where all of this class's state lives.
 * NewBatch loads the plays. For each play, PrePlayGameStateUpdate applies the play's pitcher and
 * lineup substitutions to the teams. PostPlayGameStateUpdate then copies the play's totals, bases
 * and outs into the game and decides whether the half inning or the game has ended. NextPlay moves
 * the current play onto the to-commit list, and CommitPlays empties both lists. GetRunnerOutcomes
 * compares the play's resulting bases with the inning's current bases, so it gives put-outs only
 * while those bases still hold the pre-play runners.
 */
using System.Collections.Generic;
using Baseball.DAO.Game;
using Baseball.DAO.Results;

/// <summary>
/// Encapsulates logic for playing a game, 
/// tracks live in memory game state during a session.
/// </summary>
public class PlayLogic
{
    #region Public Properties

    /// <summary>
    /// The current play to display
    /// </summary>
    public static PlaySummary CurrentPlay { get { return Session.CurrentPlay; } }

    /// <summary>
    /// Do we have any plays remaining to play in this batch
    /// </summary>
    public static bool PlaysRemaining { get { return RemainingPlays.Count > 0; } }

    /// <summary>
    /// True once NextPlay has moved a play onto the to-commit list, until CommitPlays or NewBatch
    /// clears that list.
    /// </summary>
    public static bool HasUncommittedPlays { get { return PlaysToCommit.Count > 0; } }

    public static bool PlayerOnFirst { get { return Inning.onFirst != null; } }

    public static bool PlayerOnSecond { get { return Inning.onSecond != null; } }

    public static bool PlayerOnThird { get { return Inning.onThird != null; } }

    /// <summary>
    /// Reads the live inning, so after PostPlayGameStateUpdate it reports the runners the last play
    /// left on base.
    /// </summary>
    public static bool LeftPlayersStranded { get { return PlayerOnFirst || PlayerOnSecond || PlayerOnThird; } }

    #endregion

    #region Static API Methods

    /// <summary>
    /// Returns true only while the first-at-bat story flag is still 0, and only when either the
    /// user's team is batting or force is set. Force skips the batting check but never the flag
    /// check.
    /// </summary>
    public static bool ShowPlayerUpToBat(bool force = false)
    {
        if (!GameLogic.IsUserTeamBatting && !force)
            return false;
        if (!SimAtBatFTE())
            return false;
        return true;
    }

    private static bool SimAtBatFTE()
    {
        // A missing story value counts as 0, so the first-at-bat case holds until something stores
        // a non-zero value.
        return StoryProgressHelper.GetInt(StoryProgressKeys.SimFirstAtBatFTE, 0) == 0;
    }

    /// <summary>
    /// Determine whether or not the user has a good at bat outcome
    /// </summary>
    public static bool IsGoodAtBatOutcome(PlaySummary play)
    {
        // A caught-stealing play counts as a bad outcome whatever its display outcome is.
        PitchOutcome outcome = play.displayPitchOutcome;

        return
            !play.IsCaughtStealing
            && outcome != PitchOutcome.StrikeOut
            && outcome != PitchOutcome.FieldingOut
            && outcome != PitchOutcome.StrikeOut
            && outcome != PitchOutcome.DoublePlay
            && outcome != PitchOutcome.TriplePlay;
    }

    /// <summary>
    /// Determines whether a pitch outcome is a ball, foul ball, walk,
    /// wild pitch or passed ball.
    /// </summary>
    public static bool IsPositivePitchOutcome(PitchOutcome pitchOutcome)
    {
        return pitchOutcome == PitchOutcome.Ball ||
            pitchOutcome == PitchOutcome.FoulBall ||
            pitchOutcome == PitchOutcome.Walk ||
            pitchOutcome == PitchOutcome.WildPitch ||
            pitchOutcome == PitchOutcome.PassedBall;
    }

    /// <summary>
    /// Applies the current play's pitcher and batting lineup changes to the teams
    /// before the play is shown.
    /// </summary>
    public static void PrePlayGameStateUpdate()
    {
        // The play carries the post-substitution pitcher and batting lineup, so comparing them
        // with the teams reveals what changed.
        var play = CurrentPlay;
        var inning = Inning;
        var fielding = GameLogic.FieldingTeam;
        var batting = GameLogic.BattingTeam;

        //-- Update the pitcher on the fielding team
        if (play.pitcher != fielding.fieldingLineup[0])
        {
            // Slot 0 of fieldingLineup holds the pitcher's id, and a mismatch there means a
            // pitching change. The incoming pitcher gets a fresh Pitcher record.
            var incomingPitcher = GameLogic.GetPlayerOnTeam(fielding, play.pitcher);
            fielding.pitcher = CreatePitcher(incomingPitcher);
            // This must run before slot 0 is overwritten, because it searches the batting order
            // for the outgoing id still stored there.
            Replace(fielding.battingLineup, fielding.fieldingLineup[0], play.pitcher);
            fielding.fieldingLineup[0] = play.pitcher;
        }

        //-- Update the batters on the batting team
        for (var i = 0; i < 9; i++)
        {
            // Each of the nine batting slots that differs from the play is a substitution from
            // outgoing to incoming.
            if (batting.battingLineup[i] != play.battingLineup[i])
            {
                var outgoing = batting.battingLineup[i];
                var incoming = play.battingLineup[i];

                var incomingPlayer = GameLogic.GetPlayerOnTeam(batting, incoming);
                // If the replaced player was also this team's pitcher or the current batter, that
                // record is rebuilt for the incoming player with only the id carried over.
                if (batting.pitcher.playerId == outgoing)
                    batting.pitcher = CreatePitcher(incomingPlayer);

                if (inning.batter.playerId == outgoing)
                    inning.batter = CreateBatter(incomingPlayer);

                // Mirrors the swap in the fielding lineup by id. The outgoing id was captured
                // before the batting slot is overwritten.
                Replace(batting.fieldingLineup, outgoing, incoming);
                batting.battingLineup[i] = incoming;
            }
        }
    }

    /// <summary>
    /// Updates the state of the game after the current play.
    /// </summary>
    public static void PostPlayGameStateUpdate()
    {
        // The play carries running totals such as the runs list, hit counts, pitch counts and
        // stats, so each one is assigned rather than added. For example, inningRuns is replaced by
        // the play's list.
        var play = CurrentPlay;
        var game = GameLogic.CurrentGame;
        var inning = game.inning;

        var batting = GameLogic.BattingTeam;
        var fielding = GameLogic.FieldingTeam;
        batting.inningRuns = play.runs;
        batting.hitCount = play.hitCount;
        batting.homerunCount = play.homerunCount;
        inning.batter.pitchCount = play.batterPitchCount;
        inning.batter.strikeCount = play.strikeCount;
        inning.batter.ballCount = play.ballCount;
        batting.CurrentBatter.gameHits = play.batterStats.hits;
        batting.CurrentBatter.gameAtBats = play.batterStats.atBats;
        fielding.errorCount = play.errorCount;
        fielding.pitcher.pitchesThrown = play.pitchesThrown;
        fielding.pitcher.fatigue = play.pitcherFatigue;
        fielding.CurrentPitcher.pitchingStats = play.pitcherStats;
        game.interactiveState.homerunMeterPoints = play.homerunMeterValue;
        inning.onFirst = play.playerOnFirst;
        inning.onSecond = play.playerOnSecond;
        inning.onThird = play.playerOnThird;
        inning.outCount = play.outCount;

        // Only a play that ends the plate appearance advances the inning's and the team's at-bat
        // counters.
        if (play.endsPlateAppearance)
        {
            inning.atBatCount++;
            batting.atBatCount++;
        }

        // Exactly three outs ends the half inning.
        bool isEndOfHalfInning = play.outCount == 3;
        bool isEndOfGame = false;

        // The game end is checked only from the ninth inning on. In the top half, three outs with
        // the home team ahead ends it. In the bottom half, three outs ends it unless the score is
        // tied, and a tie leads to the next inning. Before three outs, the game ends the moment
        // home leads: for example, bottom 9th, home trails 3-4 and scores twice with one out, so
        // 5-4 ends it.
        if (inning.number >= 9)
        {
            if (inning.frame == InningFrame.Top)
            {
                isEndOfGame =
                    isEndOfHalfInning &&
                    game.homeTeam.TotalRuns > game.awayTeam.TotalRuns;
            }
            else if (isEndOfHalfInning)
            {
                isEndOfGame = !(game.homeTeam.TotalRuns == game.awayTeam.TotalRuns);
            }
            else
            {
                isEndOfGame = game.homeTeam.TotalRuns > game.awayTeam.TotalRuns;
            }
        }

        // Finishing takes priority, so a finished game neither advances the inning nor sets a new
        // batter.
        if (isEndOfGame)
        {
            game.state = GameState.Finished;
        }
        else if (isEndOfHalfInning)
        {
            // The ended half is replaced by a new Inning object rather than having its fields
            // cleared.
            game.inning = AdvanceInning(inning);
        }
        else if (play.endsPlateAppearance)
        {
            // After a completed plate appearance that did not end the half, a new Batter is made
            // for the team's CurrentBatter.
            inning.batter = CreateBatter(batting.CurrentBatter);
        }
    }

    /// <summary>
    /// The top half goes to the bottom of the same inning, and the bottom half goes to the top of
    /// the next, so bottom 9 becomes top 10. The now-batting team gets a 0 appended to inningRuns
    /// for the new half, and its CurrentBatter leads off.
    /// </summary>
    private static Inning AdvanceInning(Inning currentInning)
    {
        var inning = new Inning();

        if (currentInning.frame == InningFrame.Top)
        {
            inning.number = currentInning.number;
            inning.frame = InningFrame.Bottom;
        }
        else
        {
            inning.number = currentInning.number + 1;
            inning.frame = InningFrame.Top;
        }

        var batting = GameLogic.GetBattingTeam(inning.frame);
        batting.inningRuns.Add(0); // updated after every play

        inning.batter = CreateBatter(batting.CurrentBatter);

        return inning;
    }

    private static Batter CreateBatter(PlayerBase player)
    {
        return new Batter
        {
            playerId = player.id
        };
    }

    /// <summary>
    /// An incoming pitcher starts with 0 pitches thrown, 0 energize, fatigue 1 and the player's own
    /// specialization.
    /// </summary>
    private static Pitcher CreatePitcher(PlayerBase newPitcher)
    {
        Pitcher pitcher = new Pitcher();
        pitcher.playerId = newPitcher.id;
        pitcher.energizeValue = 0;
        pitcher.fatigue = 1;
        pitcher.pitchesThrown = 0;
        pitcher.specialization = newPitcher.specialization;
        return pitcher;
    }

    /// <summary>
    /// Disallows arcade control of the next batter.
    /// </summary>
    public static void ClearArcadeTakeOver()
    {
        Game.interactiveState.allowArcadeControlNextBatter = false;
    }

    /// <summary>
    /// Moves the current play from the remaining plays to the plays to commit.
    /// </summary>
    public static void NextPlay()
    {
        // The play is removed from the remaining list by reference and appended to the to-commit
        // list.
        var play = Session.CurrentPlay;
        RemainingPlays.Remove(play);
        PlaysToCommit.Add(play);
    }

    public static void CommitPlays()
    {
        // Only the lists are emptied, because the game state was already updated play by play.
        Session.playsToCommit.Clear();
        Session.remainingPlays.Clear();
    }

    public static void NewBatch(PrepareGameSimResult batch)
    {
        Session.playsToCommit.Clear();
        // The batch's own list is stored, not a copy, so later removals by NextPlay also change
        // batch.plays.
        Session.remainingPlays = batch.plays;
    }

    /// <summary>
    /// Only the first nine entries are scanned, and every entry matching the outgoing id is
    /// replaced.
    /// </summary>
    private static void Replace(List<long> lineup, long outgoingPlayerId, long incomingPlayerId)
    {
        for (var i = 0; i < 9; i++)
        {
            if (lineup[i] == outgoingPlayerId)
            {
                lineup[i] = incomingPlayerId;
            }
        }
    }

    /// <summary>
    /// Returns a dictionary mapping each player involved in the play to an outcome for that play
    /// </summary>
    public static Dictionary<long, RunnerOutcome> GetRunnerOutcomes(PlaySummary play)
    {
        // Later assignments overwrite earlier ones. A batter still at bat gets AtBat, then the
        // base each runner ends on is set, and scoring overrides any base with Home. For example,
        // a runner on second before the play who appears in runnersScoring ends as Home.
        var outcomeMap = new Dictionary<long, RunnerOutcome>();

        if (!play.endsPlateAppearance)
            outcomeMap[play.batter] = RunnerOutcome.AtBat;

        if (play.playerOnFirst != null)
            outcomeMap[play.playerOnFirst.playerId] = RunnerOutcome.FirstBase;

        if (play.playerOnSecond != null)
            outcomeMap[play.playerOnSecond.playerId] = RunnerOutcome.SecondBase;

        if (play.playerOnThird != null)
            outcomeMap[play.playerOnThird.playerId] = RunnerOutcome.ThirdBase;

        foreach (var playerId in play.runnersScoring)
            outcomeMap[playerId] = RunnerOutcome.Home;

        //-- Any player put out will not have an outcome yet, so set that up.
        var inning = GameLogic.CurrentInning;

        // Players from the pre-play state who are not on any base and did not score get Out. That
        // includes the batter once his plate appearance ended without reaching base.
        if (!outcomeMap.ContainsKey(play.batter))
            outcomeMap[play.batter] = RunnerOutcome.Out;

        if (inning.onFirst != null && !outcomeMap.ContainsKey(inning.onFirst.playerId))
            outcomeMap[inning.onFirst.playerId] = RunnerOutcome.Out;

        if (inning.onSecond != null && !outcomeMap.ContainsKey(inning.onSecond.playerId))
            outcomeMap[inning.onSecond.playerId] = RunnerOutcome.Out;

        if (inning.onThird != null && !outcomeMap.ContainsKey(inning.onThird.playerId))
            outcomeMap[inning.onThird.playerId] = RunnerOutcome.Out;

        return outcomeMap;
    }

    /// <summary>
    /// Returns a list of players on base whom are put out during this play
    /// </summary>
    public static List<long> GetRunnersPutOut(PlaySummary play)
    {
        // The batter is excluded, so only pre-play runners who ended Out are listed.
        var playersPutOut = new List<long>();

        var outcomeMap = GetRunnerOutcomes(play);
        foreach (var outcome in outcomeMap)
        {
            if (outcome.Key != play.batter && outcome.Value == RunnerOutcome.Out)
                playersPutOut.Add(outcome.Key);
        }

        return playersPutOut;
    }

    #endregion

    #region Internal Properties

    private static List<PlaySummary> RemainingPlays { get { return Session.remainingPlays; } }

    private static List<PlaySummary> PlaysToCommit { get { return Session.playsToCommit; } }

    /// <summary>
    /// Each access re-reads the session's active GameSession, so this class holds no state of its
    /// own.
    /// </summary>
    private static GameSession Session { get { return ApplicationSession.Instance.activeGameSession; } }

    public static Game Game { get { return Session.game; } }

    public static Inning Inning { get { return Game.inning; } }

    #endregion
}
