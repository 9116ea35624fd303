/*
 * Works through the purchase manager's stored Google transactions that this command can act on,
 * one at a time, and drives each toward completion with the backend. OnRun takes a snapshot of the
 * actionable transactions, subscribes to the manager's update event, shows a cancellable activity
 * panel and runs a product list verification before the first transaction. Each state change
 * reaches HandleTransactionUpdate, which acts only on currentTransaction. Awaiting confirmation
 * sends the receipt to the server, confirmation complete asks the manager to complete the
 * transaction, and successful completion may show a dialog before the next transaction.
 * ExitCommand unsubscribes, removes the panel and exits; it runs when the queue empties, on
 * cancel, on a canceled purchase, or when the settle request fails.
 */
using UnityEngine;
using System.Collections.Generic;
using Baseball;
using System;

public class GoogleConfirmPurchasesCommand : ConfirmPurchasesCommand
{
	/// <summary>
	/// Local queue of transactions still to handle; ProcessNextTransaction always takes from the
	/// front.
	/// </summary>
	List<GooglePurchaseManager.GoogleTransaction> pendingTransactions;
	/// <summary>
	/// The only transaction whose update events are acted on.
	/// </summary>
	GooglePurchaseManager.GoogleTransaction currentTransaction;

	Transaction.State startingState;

	/// <summary>
	/// Created in CreateStatusPanel; SetActivityMessage dereferences it without a null check, so no
	/// message can be set before OnRun has created the panel.
	/// </summary>
	ActivityPanel activityPanel;

	/// <summary>
	/// True only for transactions in AwaitingConfirmation or ConfirmationComplete, a narrower set
	/// than OnRun processes; a PurchaseFailed transaction is handled by a run but does not count
	/// here.
	/// </summary>
	public static bool hasUnfinishedTransactions
	{
		get
		{
			return HasUnfinishedTransactions();
		}
	}
	
	static bool HasUnfinishedTransactions()
	{
		foreach(GooglePurchaseManager.GoogleTransaction t in GooglePurchaseManager.instance.transactionList)
		{
			if (IsUnfinishedTransaction(t))
				return true;
		}
		return false;
	}

	public static new GoogleConfirmPurchasesCommand Create(BaseCommand parent)
	{
		var command = BaseCommand.Create<GoogleConfirmPurchasesCommand>(parent);
		// The result object is created up front so the settle success branch can write balances
		// and item data into it.
		command.result = new PurchaseResult();
		
		return command;
	}

	static bool IsUnfinishedTransaction(GooglePurchaseManager.GoogleTransaction t)
	{
		switch (t.state)
		{
		case Transaction.State.AwaitingConfirmation:
		case Transaction.State.ConfirmationComplete:
			return true;
		}
		return false;
	}
	
	protected override void OnRun()
	{
		pendingTransactions = GetUnconfirmedTransactions();

		// With nothing to do, the command exits before subscribing or creating the panel, so
		// DestroyStatusPanel must handle a null panel.
		if (pendingTransactions.Count == 0)
		{
			ExitCommand();
			return;
		}
		
		// Subscribing before verification means updates raised while the product list is checked
		// are not lost.
		GooglePurchaseManager.instance.OnTransactionUpdate += HandleTransactionUpdate;

		CreateStatusPanel();

		VerifyProductList();
	}

	void VerifyProductList()
	{
		SetActivityMessage("Verifying product list..");

		var command = GoogleVerifyProductListCommand.Create(this);
		command.OnComplete += HandleProductListVerified;
		command.Run();
	}

	void HandleProductListVerified(BaseCommand cmd)
	{
		// The verify command is destroyed before the first transaction starts.
		cmd.Destroy();

		ProcessNextTransaction();
	}

	void ProcessNextTransaction()
	{
		Log("CONFIRM PURCHASE - Processing transaction: " + pendingTransactions.Count);
		if (pendingTransactions.Count == 0)
		{
			ExitCommand();
			return;
		}
		SetActivityMessage("Processing transaction...");

		//Take the first transaction
		currentTransaction = pendingTransactions[0];
		// The transaction leaves only the local queue; it stays in the manager's list until
		// RemoveTransaction is called.
		pendingTransactions.Remove(currentTransaction);
		Log("Processing transaction: " + currentTransaction);
		// Feeding the current state straight to the handler acts on transactions already in an
		// actionable state; e.g. one stored as AwaitingConfirmation goes directly to
		// ConfirmTransaction without waiting for an event.
		HandleTransactionUpdate(currentTransaction);
	}

	void HandleTransactionUpdate(GooglePurchaseManager.GoogleTransaction t)
	{
		Log("CONFIRM PURCHASE - TRANSACTION UPDATE : " + t + " + " + t.state + " + " + ((t == currentTransaction)));

		// Reference comparison: updates for any other transaction are ignored, and pending states
		// just wait for the next event.
		if(t == currentTransaction)
		{			
			switch (t.state)
			{
			case Transaction.State.None:
				//Wait for the transaction to progress
				break;
			case Transaction.State.PurchasePending:
				//Wait for the transaction to progress
				break;
			case Transaction.State.PurchaseFailed:
				HandleFailedTransaction();
				break;
			case Transaction.State.PurchaseCanceled:
				HandleCanceledTransaction();
				break;
			case Transaction.State.AwaitingConfirmation:
				HandleAwaitingConfirmation();
				break;
			case Transaction.State.ConfirmationPending:
				//Wait for the transaction to progress
				break;
			case Transaction.State.ConfirmationComplete:
				HandleConfirmationComplete();
				break;
			case Transaction.State.CompletionPending:
				//Wait for the transaction to progress
				break;
			case Transaction.State.CompletionSuccessful:
				HandleCompletionSuccessful();
				break;
			}
		}
	}
	
	List<GooglePurchaseManager.GoogleTransaction> GetUnconfirmedTransactions()
	{
		var list = new List<GooglePurchaseManager.GoogleTransaction>();
		foreach(GooglePurchaseManager.GoogleTransaction t in GooglePurchaseManager.instance.transactionList)
		{
			// In-flight states (None and the three pending ones) are skipped so a running purchase
			// is not touched; states with an outcome or a next step are queued in the manager's
			// list order.
			switch (t.state)
			{
			case Transaction.State.None:
			case Transaction.State.PurchasePending:
			case Transaction.State.ConfirmationPending:
			case Transaction.State.CompletionPending:
				Log(t.productId + " = " + t.state);
				break;
			case Transaction.State.PurchaseFailed:
			case Transaction.State.PurchaseCanceled:
			case Transaction.State.AwaitingConfirmation:
			case Transaction.State.ConfirmationComplete:
			case Transaction.State.CompletionSuccessful:
				list.Add(t);
				break;
			default:
				break;
			}
		}
		return list;
	}


    void CreateStatusPanel()
	{
		activityPanel = ActivityPanel.Create();
		SetActivityMessage("Initializing purchase...");
		activityPanel.AllowCancel = true;

		// Cancel exits the command and leaves the current transaction unchanged in the manager.
		EventDelegate.Add(activityPanel.cancelButton.onClick, OnClickCancel);

		activityPanel.Load();
	}

	void OnClickCancel()
	{
		ExitCommand();
	}

	void DestroyStatusPanel()
	{
		// The null check covers exits that happen before the panel was created; both ExitCommand
		// and OnDestroy call this.
		if (activityPanel != null)
		{
			activityPanel.Destroy();
			EventDelegate.Remove(activityPanel.cancelButton.onClick, OnClickCancel);
		}
	}
	
	void SetActivityMessage(string message)
	{
		activityPanel.message = message;
	}

	void HandleOnDialogCancelled()
	{
		//Ignore, we just do not perform the purchase so we
		//don't have to change its state
		ExitCommand();
	}

	void HandleFailedTransaction()
	{
		// A failed purchase is dropped from the manager and the next queued transaction starts.
		RemoveTransaction();
		ProcessNextTransaction();
	}

	void HandleCanceledTransaction()
	{
		// A canceled purchase ends the whole run; transactions still queued locally stay in the
		// manager unprocessed by this run.
		RemoveTransaction();
		ExitCommand();
	}

	void HandleAwaitingConfirmation()
	{
		Log("CONFIRM PURCHASE - Confirming purchase: ");
		SetActivityMessage("Confirming purchase...");

		// The date is computed only to be logged before the receipt is sent.
		DateTime transactionDate = GetTransactionDate(currentTransaction);

		Log(transactionDate.ToString());

		ConfirmTransaction();
	}

	
	void HandleConfirmationComplete()
	{
		// If the manager treats the confirmation as final, completion is requested and the next
		// step waits for CompletionSuccessful; otherwise the transaction stays in
		// ConfirmationComplete and the run moves on.
		if (GooglePurchaseManager.instance.IsConfirmationFinal(currentTransaction))
		{
			CompleteTransaction();
		}
		else
		{
			ProcessNextTransaction();
		}
	}
	
	void HandleCompletionSuccessful()
	{
		string messageSuffix = string.Empty;
		// Product data and purchaseStatus remain readable after removal because currentTransaction
		// still holds the reference.
		InAppPurchaseItem item = PurchaseLogic.GetItemForId(currentTransaction.productId);
		
		RemoveTransaction();

		switch (currentTransaction.purchaseStatus)
		{
		case GooglePurchaseStatus.Success:
			messageSuffix = " added.";
			break;
		case GooglePurchaseStatus.Cancelled:
			//No need to show a dialog on cancel, the user just did this as their own action
			break;
		case GooglePurchaseStatus.AlreadyConsumed:
			break;
		case GooglePurchaseStatus.AlreadyAwarded:
			break;
		case GooglePurchaseStatus.InvalidPayload:
			break;
		case GooglePurchaseStatus.OutdatedReceipt:
			break;
		default:
			Log("Unexpected success state for transaction");
			break;
		}

		// Only Success sets a suffix, so only it shows a dialog, e.g. the item description
		// followed by " added."; every other status moves straight to the next transaction.
		if(messageSuffix != string.Empty)
		{
			var errorCommand = ErrorDialogCommand.Create(this, "Purchase resolved", item.description + messageSuffix, "Ok");
			errorCommand.OnComplete += OnErrorDialogComplete;
			errorCommand.Run();
		}
		else
		{
			ProcessNextTransaction();
		}
	}

	void OnErrorDialogComplete(BaseCommand cmd)
	{
		cmd.Destroy();
		ProcessNextTransaction();
	}

	void ConfirmTransaction()
	{
		// Records an analytics event with the Google product id, order id, purchase state and
		// purchase time.
		var logData = new Dictionary<string, string>();
		logData["product"] = currentTransaction.googlePurchase.productId;
		logData["id"] = currentTransaction.googlePurchase.orderId;
		logData["state"] = currentTransaction.googlePurchase.purchaseState.ToString();
		logData["purchase_time"] = currentTransaction.googlePurchase.purchaseTime.ToString();
		EventLogic.LogEvent(EventLogic.EventName.PurchaseAwaitingConfirmation, "Credits", "InAppPurchases", "PurchaseProcessEvents", null, logData);

		var request = new SettleGooglePurchaseRequest();
		
		// The original purchase JSON is ASCII-encoded and Base64-encoded for the request data; the
		// signature is sent unchanged.
		request.args.data = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(currentTransaction.googlePurchase.originalJson));
		request.args.signature = currentTransaction.googlePurchase.signature;

		ExecuteRequestCommand command = ExecuteRequestCommand.Create(null, request, "Confirming purchase receipt...");
		command.OnComplete += HandleContinueInAppTransactionRequestComplete;
		command.Run();
	}
	
	void HandleContinueInAppTransactionRequestComplete(BaseCommand c)
	{
		var cmd = (ExecuteRequestCommand)c;
		var apiRequest = (SettleGooglePurchaseRequest)cmd.request;

		cmd.OnComplete -= HandleContinueInAppTransactionRequestComplete;
		cmd.Destroy();

		// The panel is hidden once the server has answered, whatever the outcome.
		activityPanel.Hide(false);

		switch (cmd.result)
		{
		case ExecuteRequestCommand.Result.Success:
			Log("CONFIRM PURCHASE - Request Success: ");

			// The old balance is read from the active user before SettlePurchase applies the
			// server result, so the result holds both the before and after balances.
			result.oldBalance = ApplicationSession.Instance.activeUser.balance;
			result.balance = apiRequest.response.result.balance;
			result.itemContainer = apiRequest.response.result.itemContainer;
			result.sku = apiRequest.response.result.sku;
			result.displayName = apiRequest.response.result.displayName;

			UserLogic.SettlePurchase(apiRequest.response.result);
				
			// Passes the server's status to the manager; further progress arrives through the
			// transaction update event.
			GooglePurchaseManager.instance.ConfirmTransaction(currentTransaction, apiRequest.response.result.status);
	
			break;
		
		case ExecuteRequestCommand.Result.Failed:
		// The transaction is not touched in the manager, so a later run finds it in the same state
		// and retries.
		case ExecuteRequestCommand.Result.Canceled:
			//We'll keep the transaction and try again
			ExitCommand();
			break;
		}

		cmd.Destroy();
	}
	
	void CompleteTransaction()
	{
		GooglePurchaseManager.instance.CompleteTransaction(currentTransaction);
	}
	
	void RemoveTransaction()
	{
		GooglePurchaseManager.instance.RemoveTransaction(currentTransaction);
	}
	
	void ExitCommand()
	{
		// Unsubscribing first stops late updates from driving a command that has finished.
		GooglePurchaseManager.instance.OnTransactionUpdate -= HandleTransactionUpdate;
		DestroyStatusPanel();
		
		Exit();
	}
	/// <summary>
	/// Repeats the cleanup for a command destroyed without going through ExitCommand.
	/// </summary>
	protected override void OnDestroy()
	{
		DestroyStatusPanel();
		GooglePurchaseManager.instance.OnTransactionUpdate -= HandleTransactionUpdate;
	}

	DateTime GetTransactionDate(GooglePurchaseManager.GoogleTransaction t)
	{
		DateTime date = DateTime.UtcNow;

		// Falls back to the current UTC time when no Google purchase is attached; otherwise the
		// purchase time is converted by DateTimeHelper.
		if (currentTransaction.googlePurchase == null)
		{
			Log("No Google Play transaction present -- using current date for transaction date.");
			return date;
		}

		return DateTimeHelper.DecodeUnixMillisecondsUtc(currentTransaction.googlePurchase.purchaseTime);
	}

	void Log(string message)
	{
	}
}
