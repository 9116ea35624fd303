/// <summary>
/// Tracks one product's purchase through pending, failure, cancel, confirmation and completion
/// states, with an error text.
/// </summary>
public class Transaction
{
    public enum State
    {
        None,
        PurchasePending,
        PurchaseFailed,
        PurchaseCanceled,
        AwaitingConfirmation,
        ConfirmationPending,
        ConfirmationComplete,
        CompletionPending,
        CompletionSuccessful,
    };

    public State state;
    public string productId;
    public string error;
}
