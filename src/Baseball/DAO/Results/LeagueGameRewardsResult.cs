/*
 * Breaks one league game's rewards into point and coin parts, with computed totals.
 */
namespace Baseball.DAO.Results
{
    public class LeagueGameRewardsResult : BaseResult
    {
        public int basePoints;
        public int streakPoints;
        public int revengePoints;
        public int standingsBonusPoints;
        public bool isPlayoffs;
        public int baseCoins;
        public int divisionCoins;
        public int revengeCoins;

        public int TotalPoints
        {
            get
            {
                // Adds the four point parts, so 10 base, 3 streak, 2 revenge and 5 standings bonus
                // give 20.
                return basePoints + streakPoints + revengePoints + standingsBonusPoints;
            }
        }

        public int TotalCoins
        {
            get
            {
                // With 20 division coins and 5 revenge coins, the total is 25.
                return divisionCoins + revengeCoins;
            }
        }
    }
}
