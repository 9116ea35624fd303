/*
 * Full state of one game: type, state, inning, count, outs and runner ids on each base, then for
 * each side its team, lineup, at-bats, inning runs, hits, errors, inning completion flag and
 * rating change, plus batter control cost and pitch data.
 */
namespace Baseball.DAO.Results
{
    public class GameResult : BaseResult
    {
        public long id;
        public GameState state;
        public GameType gameType;
        public int currentInning;
        public int strikeCount;
        public int ballCount;
        public int outCount;
        public long? onFirst;
        public long? onSecond;
        public long? onThird;

        public TeamResult awayTeam;
        public LineupResult awayLineup;
        public int awayAtBatCount;
        public int[] awayInningRuns;
        public int awayHitCount;
        public int awayErrorCount;
        public bool isAwayInningComplete;
        public int awayRatingChange;

        public TeamResult homeTeam;
        public LineupResult homeLineup;
        public int homeAtBatCount;
        public int[] homeInningRuns;
        public int homeHitCount;
        public int homeErrorCount;
        public bool isHomeInningComplete;
        public int homeRatingChange;

        public int takeBatterControlCost;

        public int inningAtBatCount;
        public int homePitchesThrown;
        public int awayPitchesThrown;

        /// <summary>
        /// A single fatigue value, while pitches thrown are kept for each side.
        /// </summary>
        public double pitcherFatigue;
	}
}
