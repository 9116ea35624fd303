/*
 * Adds the receipt verification status to a settled purchase result.
 */
namespace Baseball.DAO.Results
{
    public class SettleApplePurchaseResult : SettlePurchaseResult
    {
        public AppleVerifyReceiptStatus status;
    }
}
