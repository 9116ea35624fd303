/*
 * A virtual good worth value units of valueCurrency, with a displayOrder number.
 */
namespace Baseball.DAO.Results
{
    public class CurrencyDefResult : VirtualGoodResult
    {
		public int value;
		public CurrencyType valueCurrency;
		public int displayOrder;
	}
}
