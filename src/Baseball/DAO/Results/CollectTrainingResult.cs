/*
 * Returns the trainer and the player after collecting training.
 */
namespace Baseball.DAO.Results
{
    public class CollectTrainingResult: BaseResult
    {
        public TrainerResult trainer;
        public PlayerResult player;
    }
}
