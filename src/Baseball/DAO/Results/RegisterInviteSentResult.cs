/*
 * Returns the invite count and balance after recording sent invites.
 */
namespace Baseball.DAO.Results
{
    public class RegisterInviteSentResult : BaseResult
    {
        public int invitesSent;
        public BalanceResult balance;

        public RegisterInviteSentResult()
        { 
        }
    }
}
