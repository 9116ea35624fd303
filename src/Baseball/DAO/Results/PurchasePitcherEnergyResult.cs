/*
 * Returns the pitcher slot and balance after buying pitcher energy.
 */
namespace Baseball.DAO.Results
{
    public class PurchasePitcherEnergyResult : BaseResult
    {
        public PitcherSlotResult slot;
        public BalanceResult balance;

        public PurchasePitcherEnergyResult()
        { 
        }
    }
}
