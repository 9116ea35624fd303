/*
 * Runs one Google Play in-app purchase as a command while an activity panel with a cancel button
 * is shown. OnRun subscribes to the purchase manager's transaction updates, starts a purchase and
 * keeps the transaction object it returns. Every later step is driven by updates whose object is
 * that same transaction. A transaction awaiting confirmation is settled with the server through a
 * SettleGooglePurchaseRequest, and the server's status is handed back to the manager. A final
 * confirmation then leads to completion and a success result, and every outcome passes through
 * Exit(state, message).
 */
using UnityEngine;
using System.Collections.Generic;

public class GooglePurchaseCommand : PurchaseCommand
{
	public string productId;
	
	private ActivityPanel activityPanel;
	private GooglePurchaseManager.GoogleTransaction transaction;
	
	bool isFastPolling;
	
	public GooglePurchaseCommand()
	{
	}

	/// <summary>
	/// The result object is only assigned here, so a command built any other way would have a null
	/// result when Exit writes its state and message.
	/// </summary>
	public static GooglePurchaseCommand Create(BaseCommand parent, string productId)
	{
		GooglePurchaseCommand c = BaseCommand.Create<GooglePurchaseCommand>(parent);
		
		c.productId = productId;

		c.result = new PurchaseResult();
		return c;
	}
	
	/// <summary>
	/// The panel is created before BeginTransaction because BeginTransaction calls
	/// SetActivityMessage, which writes to the panel and would fail if it were null.
	/// </summary>
	protected override void OnRun()
	{
		GooglePurchaseManager.instance.OnTransactionUpdate += HandleTransactionUpdate;
		
		CreateStatusPanel();
		
		BeginTransaction();
	}
	
	void HandleTransactionUpdate(GooglePurchaseManager.GoogleTransaction t)
	{
		Log("TRANSACTION UPDATE " + t.productId + " + " + t.state);
		
		// The manager raises updates for its transactions in general, so only the one started by
		// this command, compared with ==, is acted on; the pending states have empty cases and
		// simply wait for the next update.
		if (t == this.transaction)
		{
			switch (t.state)
			{
				case Transaction.State.None: break;
				case Transaction.State.PurchasePending: break;
				case Transaction.State.PurchaseFailed: HandleFailedTransaction(); break;
				case Transaction.State.PurchaseCanceled: HandleCanceledTransaction(); break;
				case Transaction.State.AwaitingConfirmation: HandleAwaitingConfirmation(); break;
				case Transaction.State.ConfirmationPending: break;
				case Transaction.State.ConfirmationComplete: HandleConfirmationComplete(); break;
				case Transaction.State.CompletionPending: break;
				case Transaction.State.CompletionSuccessful: HandleCompletionSuccessful(); break;
			}
		}
	}
	
	
	
	void HandleFailedTransaction()
	{
		RemoveTransaction();
		Exit(PurchaseResult.State.Failed, transaction.error);
	}
	
	void HandleCanceledTransaction()
	{
		RemoveTransaction();
		Exit(PurchaseResult.State.Canceled, transaction.error);
	}
	
	void HandleAwaitingConfirmation()
	{
		Log("HANDLE AWAITING CONFIRMATION " + GooglePurchaseManager.instance.ShouldConfirmTransactions());
		
		// When the manager says transactions should not be confirmed, the command ends as Failed
		// without contacting the server.
		if (GooglePurchaseManager.instance.ShouldConfirmTransactions())
		{
			SetActivityMessage("Confirming purchase...");
			ConfirmTransaction();
		}
		else
		{
			Exit(PurchaseResult.State.Failed, "Confirmation is disabled for purchases.");
		}
	}
	
	void HandleConfirmationComplete()
	{
		Log("GOOGLE PURCHASE -> HANDLE CONFIRMATION COMPLETE" + GooglePurchaseManager.instance.IsConfirmationFinal(transaction));
		
		// A confirmation that is not final ends the command as Failed with the transaction's
		// error, instead of asking the manager to complete the transaction.
		if (GooglePurchaseManager.instance.IsConfirmationFinal(transaction))
		{
			CompleteTransaction();
		}
		else
		{
			Exit(PurchaseResult.State.Failed, transaction.error);
		}
	}
	
	void HandleCompletionSuccessful()
	{
		Log("GOOGLE PURCHASE ---->>>>> Handle Completion Successful");
		
		// Completion is reported whether or not it worked, so success is checked again here; on
		// success the exit message is the catalog item's description, looked up by product id
		// before the transaction is removed.
		if (GooglePurchaseManager.instance.IsPurchaseSuccessful(transaction))
		{
			Log("GOOGLE PURCHASE ---->>>>> Success");
			
			InAppPurchaseItem item = PurchaseLogic.GetItemForId(transaction.productId);
			
			RemoveTransaction();
			
			Exit(PurchaseResult.State.Success, item.description);
		}
		else
		{
			Log("GOOGLE PURCHASE ---->>>>> Problem");
			
			RemoveTransaction();
			
			Exit(PurchaseResult.State.Failed, transaction.error);
		}
	}
	
	void BeginTransaction()
	{
		SetActivityMessage("Contacting Google Play...");
		// The active user's id is passed as a string alongside the product id; the returned
		// transaction is kept for matching updates and for the confirmation request built later.
		transaction = GooglePurchaseManager.instance.PurchaseProduct(productId, ApplicationSession.Instance.activeUser.userId.ToString());
	}
	
	void ConfirmTransaction()
	{
		// These four purchase fields travel only as extra parameters on the awaiting-confirmation
		// analytics event, not in the server request.
		Dictionary<string, string> extraParams = new Dictionary<string, string>();
		extraParams["product"] = transaction.googlePurchase.productId;
		extraParams["id"] = transaction.googlePurchase.orderId;
		extraParams["state"] = transaction.googlePurchase.purchaseState.ToString();
		extraParams["purchase_time"] = transaction.googlePurchase.purchaseTime.ToString();
		
		EventLogic.LogEvent(EventLogic.EventName.PurchaseAwaitingConfirmation, "Credits", "InAppPurchases", "PurchaseProcessEvents", null, extraParams);
		
		Log("GOOGLE TRANSACTION PRODUCT ID " + transaction.googlePurchase.productId);
		Log("GOOGLE TRANSACTION ORDER ID" + transaction.googlePurchase.orderId);
		Log("GOOGLE TRANSACTION ORIGINAL JSON" + transaction.googlePurchase.originalJson);
		Log("GOOGLE TRANSACTION SIGNATURE" + transaction.googlePurchase.signature);
		
		SetActivityMessage("Confirming purchase...");
		SettleGooglePurchaseRequest request = new SettleGooglePurchaseRequest();
		// The server receives the purchase's original JSON as ASCII bytes encoded in Base64, for
		// example "ab" becomes "YWI=", with the purchase signature sent unchanged beside it.
		request.args.data = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(transaction.googlePurchase.originalJson));
		request.args.signature = transaction.googlePurchase.signature;
		
		// The request command is created with no parent and run directly; its outcome arrives
		// through the OnComplete handler attached below.
		ExecuteRequestCommand c = ExecuteRequestCommand.Create(null, request, "Confirming purchase receipt...");
		c.OnComplete += HandleContinueInAppTransactionRequestComplete;
		c.Run();						
	}
	
	void HandleContinueInAppTransactionRequestComplete(BaseCommand c)
	{
		ExecuteRequestCommand erc = (ExecuteRequestCommand)c;
		SettleGooglePurchaseRequest request = (SettleGooglePurchaseRequest)erc.request;
		
		erc.OnComplete -= HandleContinueInAppTransactionRequestComplete;
		erc.Destroy();
		
		Log("GOOGLE PURCHASE ---->>>>> HandleContinueInAppTransactionRequestComplete" + erc.result);
		
		switch (erc.result)
		{
			case ExecuteRequestCommand.Result.Success:
				
				// oldBalance is read from the active user before SettlePurchase runs, so it holds
				// the balance before this purchase while balance holds the value the server
				// returned.
				result.oldBalance = ApplicationSession.Instance.activeUser.balance;
				result.sku = request.response.result.sku;
				result.itemContainer = request.response.result.itemContainer;
				result.balance = request.response.result.balance;
				result.displayName = request.response.result.displayName;
							
				// update user credits
				UserLogic.SettlePurchase(request.response.result);
							
				// The command does not exit on success; it keeps waiting for the manager's next
				// update for this transaction, which HandleTransactionUpdate routes to the
				// confirmation and completion handlers.
				GooglePurchaseManager.instance.ConfirmTransaction(transaction, request.response.result.status);
				break;
			
			case ExecuteRequestCommand.Result.Failed:
				
				Exit (PurchaseResult.State.Failed, "The purchase confirmation request failed.");
				break;
			
			case ExecuteRequestCommand.Result.Canceled:
				
				Exit (PurchaseResult.State.Canceled, "The purchase confirm request was canceled.");
				break;
		}
		
		c.Destroy();
	}
	
	void CompleteTransaction()
	{
		GooglePurchaseManager.instance.CompleteTransaction(transaction);
	}
	
	void RemoveTransaction()
	{
		Log("GOOGLE PURCHASE ---->>>>> Removing Transaction");
		
		GooglePurchaseManager.instance.RemoveTransaction(transaction);
	}
	
	/// <summary>
	/// The single way out of the purchase: the update handler is detached first so no later update
	/// re-enters after the result is set, then state and message are stored, the panel is closed
	/// and the base Exit ends the command.
	/// </summary>
	void Exit(PurchaseResult.State state, string message)
	{
		Log("GOOGLE PURCHASE ---->>>>> EXIT " + message);
		GooglePurchaseManager.instance.OnTransactionUpdate -= HandleTransactionUpdate;
		this.result.state = state;
		this.result.message = message;
		
		DestroyStatusPanel();
		
		Exit();
	}
	
	void CreateStatusPanel()
	{
		activityPanel	= ActivityPanel.Create();
		SetActivityMessage("Initializing purchase...");
		// Cancel is enabled from the start, so a click ends the command as Canceled through
		// OnClickCancel at any step of the purchase.
		activityPanel.AllowCancel = true;
		EventDelegate.Add(activityPanel.cancelButton.onClick, new EventDelegate.Callback(OnClickCancel));
		activityPanel.Load();
	}
	
	void DestroyStatusPanel()
	{
		if (activityPanel != null)
		{
			activityPanel.Destroy();
			EventDelegate.Remove(activityPanel.cancelButton.onClick, new EventDelegate.Callback(OnClickCancel));
		}
	}
	
	void SetActivityMessage(string message)
	{
		activityPanel.message = message;
	}
	
	void OnClickCancel()
	{
		Exit(PurchaseResult.State.Canceled, "User canceled purchase.");
	}
	
	
	/// <summary>
	/// Repeats the cleanup done by Exit so a command destroyed without exiting still releases the
	/// panel and the manager subscription; removing an absent handler from an event has no effect.
	/// </summary>
	protected override void OnDestroy()
	{	
		DestroyStatusPanel();
		GooglePurchaseManager.instance.OnTransactionUpdate -= HandleTransactionUpdate;
	}
	
	void Log(string message)
	{
	}
}
