/*
 * Returns the balance and the item container after a bundle purchase.
 */
namespace Baseball.DAO.Results
{
    public class PurchaseBundleResult : BaseResult
    {
        public BalanceResult balance;
        public ItemContainerResult itemContainer;

        public PurchaseBundleResult()
        { 
        }
    }
}
