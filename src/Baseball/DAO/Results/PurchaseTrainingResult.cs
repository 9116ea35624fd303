/*
 * Returns the trainer and balance after a training purchase.
 */
namespace Baseball.DAO.Results
{
    public class PurchaseTrainingResult : BaseResult
    {
        public TrainerResult trainer;
        public BalanceResult balance;

        public PurchaseTrainingResult()
        { 
        }
    }
}
