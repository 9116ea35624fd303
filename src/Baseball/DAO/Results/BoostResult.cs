/*
 * Identifies a boost by numeric id and sku string.
 */
namespace Baseball.DAO.Results
{
    public class BoostResult : BaseResult
    {
        public long id;
        public string sku;
	}
}
