/*
 * Describes a VIP perk by its asset URL and description text.
 */
namespace Baseball.DAO.Results
{
    public class VIPPerkResult : BaseResult
    {
        public string assetUrl;
        public string description;
    }
}
