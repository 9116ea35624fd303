/*
 * Returns the trainer and balance after a trainer purchase.
 */
namespace Baseball.DAO.Results
{
    public class PurchaseTrainerResult : BaseResult
    {
        public TrainerResult trainer;
        public BalanceResult balance;

        public PurchaseTrainerResult()
        { 
        }
    }
}
