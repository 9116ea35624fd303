/*
 * Returns the new clubhouse data and the balance afterwards.
 */
namespace Baseball.DAO.Results
{
    public class CreateClubhouseResult : BaseResult
    {
        public ClubhouseDataResult clubhouseData;
        public BalanceResult balance;
    }
}
