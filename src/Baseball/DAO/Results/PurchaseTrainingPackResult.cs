/*
 * Returns the training cards and balance after buying a training pack.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class PurchaseTrainingPackResult : BaseResult
    {
        public List<TrainingCardResult> cards;
        public BalanceResult balance;

        public PurchaseTrainingPackResult()
        { 
        }
    }
}
