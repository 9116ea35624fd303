/*
 * Carries a user's current VIP level and point total.
 */
namespace Baseball.DAO.Results
{
    public class UserVipStatusResult : Baseball.DAO.Results.BaseResult
    {
        public int level;
        public int points;
    }
}
