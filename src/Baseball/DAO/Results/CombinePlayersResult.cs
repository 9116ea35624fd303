/*
 * Returns the combined player, balance and updated clubhouse member.
 */
namespace Baseball.DAO.Results
{
    public class CombinePlayersResult : BaseResult 
    {
    	public PlayerResult player;
        public BalanceResult balance;
        public ClubhouseMemberResult clubhouseMember;
    }
}
