/*
 * Returns home pitch count, pitcher fatigue and balance after healing.
 */
namespace Baseball.DAO.Results
{
    public class HealPitcherResult : BaseResult
    {
        public int homePitchesThrown;
        public double pitcherFatique;
        public BalanceResult balance;
    }
}
