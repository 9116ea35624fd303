/*
 * Returns trainer, player and balance once training is finished.
 */
namespace Baseball.DAO.Results
{
    public class FinishTrainingResult : BaseResult
    {
        public TrainerResult trainer;
        public PlayerResult player;
        public BalanceResult balance;
    }
}
