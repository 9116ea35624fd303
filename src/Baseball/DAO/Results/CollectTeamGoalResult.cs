/*
 * Returns balance, member and clubhouse after collecting a team goal.
 */
namespace Baseball.DAO.Results
{
    public class CollectTeamGoalResult : BaseResult
    {
        public BalanceResult balance;
        public ClubhouseMemberResult member;
        public ClubhouseResult clubhouse;
    }
}
