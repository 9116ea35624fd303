/*
 * Declares no fields beyond the empty base result.
 */
namespace Baseball.DAO.Results
{
    public class ClubhouseJoinResult : BaseResult
    {
    }
}
