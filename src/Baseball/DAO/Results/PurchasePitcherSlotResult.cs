/*
 * Returns the purchased pitcher slot, its starter player and the balance.
 */
namespace Baseball.DAO.Results
{
    public class PurchasePitcherSlotResult : BaseResult
    {
        public PitcherSlotResult slot;
        public PlayerResult starter;
        public BalanceResult balance;

        public PurchasePitcherSlotResult()
        { 
        }
    }
}
