/*
 * Adds the store purchase status to a settled purchase result.
 */
namespace Baseball.DAO.Results
{
    public class SettleGooglePurchaseResult : SettlePurchaseResult 
    {
        public GooglePurchaseStatus status;
    }
}
