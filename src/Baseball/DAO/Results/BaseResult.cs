/*
 * Empty base class shared by most result types; it declares no members.
 */
namespace Baseball.DAO.Results
{
    public class BaseResult
    {
    }
}
