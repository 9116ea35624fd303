/*
 * Outcome of a purchase: its state, message, sku, display name, granted items and balances. The
 * settle constructor marks the purchase as a success and copies the items, balance, sku and name,
 * leaving oldBalance unset; the other constructor fills just the state and message.
 */
using Baseball.DAO.Results;

public class PurchaseResult
{
    public enum State
    {
        None,
        Canceled,
        Failed,
        NotAllowed,
        Pending,
        Success
    }

    public string sku;
    public State state;
    public string message;
    public string displayName;
    public ItemContainerResult itemContainer;
    public BalanceResult oldBalance;
    public BalanceResult balance;

    public PurchaseResult()
    {
    }

    public PurchaseResult(State state, string message)
    {
        this.state = state;
        this.message = message;
    }

    public PurchaseResult(SettlePurchaseResult result)
    {
        state = State.Success;
        itemContainer = result.itemContainer;
        balance = result.balance;
        sku = result.sku;
        displayName = result.displayName;
    }
}
