/*
 * Holds season pitching counts and derives innings pitched and ERA from them.
 */
namespace Baseball.DAO.Results
{
    public class PitchingStatsResult : BaseResult
    {
		public int strikeOuts;
		public int games;
		public int noHitters;
		public int outs;
		public int hits;
		public int perfectGames;
		public int walks;
		public int earnedRuns;
		public int homeRuns;
		public int losses;
		public int runs;
		public int shutouts;
		public int wins;

        public double InningsPitched
        {
            get
            {
                // Three outs make an inning, so 10 outs give about 3.33 innings.
                return outs/3.0;
            }
        }

        public string ERA
        {
            get
            {
                if (InningsPitched > 0) {
                    // Earned runs per nine innings: 2 earned runs over 10 outs give 9 × 2 / 3.33 =
                    // 5.40. With no outs the result is "N/A".
                    var val =  9 * (earnedRuns / InningsPitched);
                    return val.ToString("F2");
                }

                return "N/A";
            }
        }
    }
}
