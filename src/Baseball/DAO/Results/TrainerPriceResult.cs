/*
 * Carries a trainer price, its currency type and a current total value.
 */
namespace Baseball.DAO.Results
{
    public class TrainerPriceResult : BaseResult
    {
        public int currentTotal;

        public CurrencyType currency;

        public int price;
    }
}
