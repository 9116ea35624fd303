/*
 * Returns the balance and the pitcher fatigue after energizing.
 */
namespace Baseball.DAO.Results
{
    public class EnergizePitcherResult : BaseResult
    {
        public BalanceResult balance;
        public double pitcherFatigue;
    }
}
