/*
 * Extends a virtual good with the logo type it grants.
 */
namespace Baseball.DAO.Results
{
    public class TeamLogoDefResult : VirtualGoodResult
    {
        public TeamLogoType logoType;
        public TeamLogoDefResult()
        {
        }
    }
}
