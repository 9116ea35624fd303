/*
 * Returns the updated player after a milestone is chosen.
 */
namespace Baseball.DAO.Results
{
    public class SelectMilestoneResult : BaseResult
    {
        public PlayerResult player;
    }
}
