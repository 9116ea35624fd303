/*
 * Carries the SKU of a team logo.
 */
namespace Baseball.DAO.Results
{
    public class TeamLogoResult : BaseResult
    {
        public string sku;
    }
}
