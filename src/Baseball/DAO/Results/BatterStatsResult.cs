/*
 * Batting totals for one player with derived averages, a cold check and a summary string.
 */
namespace Baseball.DAO.Results
{
    public class BatterStatsResult : BaseResult
    {
        public long playerId;
        public int strikeOuts;
        public int games;
        public int winningRuns;
		public int stolenBases;
        public int winningRunsBattedIn;
        public int singles;
        public int runsBattedIn;
        public int hits;
        public int mvps;
        public int walks;
        public int atBats;
        public int caughtStealing;
        public int homeRuns;
        public int triples;
        public int grandSlams;
        public int doubles;
        public int runs;

        /// <summary>
        /// With oFor 4, 0 hits in 4 at-bats is cold but 0 hits in 3 is not.
        /// </summary>
        public bool BatterIsCold(int oFor) {
            return hits <= 0 && !(atBats < oFor);
        }

		/// <summary>
		/// 3 hits in 10 at-bats gives 0.3; no at-bats gives 0 instead of dividing by zero.
		/// </summary>
		public float BattingAverage
        {
            get {
                if (atBats == 0) { return 0; }
                return (float)hits / (float)atBats;
            }
        }

        /// <summary>
        /// Returns 0 whenever atBats is 0, even with walks; 3 hits, 2 walks and 10 at-bats give
        /// 5/12.
        /// </summary>
        public float OBP
        {
            get {
                if (atBats == 0) { return 0; }
                return (float)(hits + walks) / (float)(atBats + walks);
            }
        }

        /// <summary>
        /// Joins the nonzero counts as RBI, H, R, HR without separators, so 2 RBI and 1 hit give
        /// "2RBI1H".
        /// </summary>
        public string MatchupGameStats() {
            string RBI = runsBattedIn > 0 ? string.Format("{0}RBI", runsBattedIn.ToString()) : string.Empty;
            string H = hits > 0 ? string.Format("{0}H", hits.ToString()) : string.Empty;
            string R = runs > 0 ? string.Format("{0}R", runs.ToString()) : string.Empty;
            string HR = homeRuns > 0 ? string.Format("{0}HR", homeRuns.ToString()) : string.Empty;
            return string.Format("{0}{1}{2}{3}", RBI, H, R, HR);
        }
    }
}
