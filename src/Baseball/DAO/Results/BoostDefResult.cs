/*
 * A virtual good definition for a boost, adding the scope it applies to.
 */
namespace Baseball.DAO.Results
{
    public class BoostDefResult : VirtualGoodResult
    {
        public BoostScope scope;
	}
}
