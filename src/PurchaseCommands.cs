/*
 * Declares abstract bases for verifying the product list and for making a purchase, a confirmation
 * command holding a purchase result, and a factory that returns the Google implementation of each.
 * Results have protected setters, so only the commands themselves fill them in.
 */
using UnityEngine;

public abstract class VerifyProductListCommand : BaseCommand
{
	public enum Result
	{
		None,
		NotSignedIn,
		Canceled,
		Failed,
		Success,
	}

	public VerifyProductListCommand.Result result { get; protected set; }
	public string errorMessage { get; protected set; }

	protected VerifyProductListCommand() {}
}

public abstract class PurchaseCommand : BaseCommand
{
	public PurchaseResult result { get; protected set; }
	
	protected PurchaseCommand() {}
}

public class ConfirmPurchasesCommand : BaseCommand
{
	public PurchaseResult result { get; protected set; }
	
	public ConfirmPurchasesCommand() {}
}

public static class PurchaseCommandFactory
{
	public static VerifyProductListCommand CreateVerifyProductListCommand(BaseCommand parent)
	{
		return GoogleVerifyProductListCommand.Create(parent);
	}
	
	public static PurchaseCommand CreatePurchaseCommand(BaseCommand parent, string inAppPurchaseItemId)
	{
		return GooglePurchaseCommand.Create(parent, inAppPurchaseItemId);
	}

	public static ConfirmPurchasesCommand CreateConfirmPurchasesCommand(BaseCommand parent)
	{
		return GoogleConfirmPurchasesCommand.Create(parent);
	}
}
