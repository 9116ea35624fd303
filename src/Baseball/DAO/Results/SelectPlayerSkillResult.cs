/*
 * Returns the player and the buff produced by choosing a skill.
 */
namespace Baseball.DAO.Results
{
    public class SelectPlayerSkillResult : BaseResult
    {
        public PlayerResult player;
        public BuffResult buff;
    }
}
