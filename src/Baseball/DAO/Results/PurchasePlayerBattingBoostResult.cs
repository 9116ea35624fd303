/*
 * Returns the balance and a fresh arcade pitch setup after a batting boost purchase.
 */
namespace Baseball.DAO.Results
{
    public class PurchasePlayerBattingBoostResult : BaseResult
    {
        public BalanceResult balance;
        public PrepareArcadePitchResult arcadePitch;

        public PurchasePlayerBattingBoostResult()
        { 
        }
    }
}
