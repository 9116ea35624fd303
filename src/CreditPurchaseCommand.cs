/*
 * Runs the premium credit store. It creates a nav handle, a VIP reminder child command and the
 * credit panel. A signed-out user sees the sign-in state; otherwise PrePurchaseFlow checks the
 * product list and settles unfinished transactions. A click loop then buys packages or starts
 * platform sign-in. VIP status updates pause that loop while the reminder animates, and completing
 * the reminder deep-links to the VIP store and exits.
 */
using System;
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class CreditPurchaseCommand : TypedBaseCommand<CreditPurchaseCommand>
{
	private VIPReminderCommand vipReminder;
	
	private CreditPurchasePanel creditPanel;
	
	private MenuNavCommand.NavHandle navHandle;
	private MenuNavCommand.NavHandle tempHandle;
	
	/// <summary>
	/// Keeps the running click loop so that DisableNavigation can stop it and EnableNavigation can
	/// replace it.
	/// </summary>
	private Coroutine ClickRoutine;
	
	protected override void OnRun()
	{
		SubscribeToUserUpdate();
		
		StartCoroutine( PurchaseCredit() );
	}
	
	protected override IEnumerator RunInternal()
	{
		StartCoroutine( PurchaseCredit() );
		
		yield break;
	}
	
	private IEnumerator PurchaseCredit()
	{
		CreateHandle();
		CreateVipReminder();
		CreatePanels();
		
		// Do we have a user?
		if (! PurchaseLogic.IsSignedIn)
		{
			creditPanel.NotSignedIn();
		}
		else
		{
			yield return StartCoroutine(PrePurchaseFlow());
		}
		
		// Started only after the sign-in check or pre-purchase flow, so clicks are not read until
		// that work is done.
		ClickRoutine = StartCoroutine(CommandNav());
	}
	
	private IEnumerator PrePurchaseFlow()
	{
		// Do we have a received product list?
		if (! PurchaseLogic.IsProductListPresent)
		{
			VerifyProductListCommand verifyProductListCommand  = PurchaseCommandFactory.CreateVerifyProductListCommand(this);
			
			yield return StartCoroutine( verifyProductListCommand.RunAndWait() );
			verifyProductListCommand.Destroy();
			
			if (verifyProductListCommand.result == VerifyProductListCommand.Result.NotSignedIn)
			{
				creditPanel.NotSignedIn();
				yield break;
			}
			else if (verifyProductListCommand.result != VerifyProductListCommand.Result.Success)
			{
				// The successful path populates panel.
				yield break;
			}
		}
		
		// Passes true only when the parent command is an InsufficientFundsCommand.
		creditPanel.Init( (parent is InsufficientFundsCommand) ? true : false);

		// Case when purchases finished, but granting wasn't processed properly.
		if (PurchaseLogic.HasUnfinishedTransactions)
		{
			// Navigation is disabled while unfinished purchases are confirmed and enabled again
			// afterwards.
			DisallowNav();
			
			ConfirmPurchasesCommand confirmPurchasesCommand = PurchaseCommandFactory.CreateConfirmPurchasesCommand(this);
			
			yield return StartCoroutine( confirmPurchasesCommand.RunAndWait() );
			
			confirmPurchasesCommand.Destroy();
			
			AllowNav();
		}
	}
	
	private IEnumerator CommandNav()
	{
		ClickListener click = creditPanel.CreateClickListener();

		while (true)
		{
			yield return StartCoroutine(click);
			
			GameObject	clickTarget	=	click.Pop();
			
			// Price buttons are recognised by name. The package is read from the
			// CreditPackageEntry on one of the button's parents.
			if (clickTarget.name.Contains("ButtonCost"))
			{
				DisallowNav();
				
				var entry = clickTarget.GetComponentInParent<CreditPackageEntry>();
				yield return StartCoroutine(Purchase(entry.PurchaseItem));
				
				AllowNav();
			}
			
			// This is a separate check rather than an else branch, so both tests run on every
			// click.
			if (clickTarget == creditPanel.platformSignInButton.gameObject)
			{
				yield return StartCoroutine(PlatformSignIn());
			}
		}
	}
	
	private IEnumerator Purchase(InAppPurchaseItem purchaseItem)
	{
		PurchaseCommand purchaseCommand = PurchaseCommandFactory.CreatePurchaseCommand(this, purchaseItem.id);
		
		yield return StartCoroutine(purchaseCommand.RunAndWait());
		purchaseCommand.Destroy();
		
		string title		=	String.Empty;
		string message		=	String.Empty;
		
		// Do we need to inform the user?
		switch (purchaseCommand.result.state)
		{
			case PurchaseResult.State.Canceled:
				title = "Purchase Cancelled";
				message = "Your purchase was cancelled. Please try again if you change your mind.";
				break;
			
			case PurchaseResult.State.Failed:
				title = "Purchase Failed";
				message = purchaseCommand.result.message;
				break;
			
			case PurchaseResult.State.NotAllowed:
				title = "Purchase Failed";
				message = "Your device does not allow In-App Purchases, sorry!";
				break;
			
			case PurchaseResult.State.Success:
				title = "Purchase Success";
				message = "Your purchase has been added to your account.";
				break;
		}
		
		// We're sending a title/message?		
		if (!String.IsNullOrEmpty(title) && !String.IsNullOrEmpty(message))
		{
			ConfirmationCommand confirm = ConfirmationCommand.Create
			(
				this, 
				ConfirmationPanel.ConfirmationType.Confirm, 
				message: message, 
				title: title,
				variables: null
			);
			
			yield return StartCoroutine(confirm.RunAndWait());
			confirm.Destroy();
			
			// Refresh the count.
			creditPanel.Refresh();
		}
	}
	
	private IEnumerator PlatformSignIn()
	{
		// Prevents a crash since GameCenter needs UI entities to function.
		if (Application.isEditor)
		{
			yield break;
		}
		
		AchievementManager.instance.ShowView();
		
		// Polls once per frame until authentication is no longer in progress.
		while (AchievementManager.instance.authenticateInProgress)
		{
			yield return null;
		}
		
		if (AchievementManager.instance.IsAuthenticated)
		{
			creditPanel.SignedIn();
			// Runs without being awaited, alongside the click loop that started this sign-in.
			StartCoroutine(PrePurchaseFlow());
		}
	}
	
	
	private void OnBackButton()
	{
		Exit();
	}
	
	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
		navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Premium;
		navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
		navHandle.creator = gameObject.name;
		
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	private void CreatePanels()
	{
		creditPanel = CreditPurchasePanel.Create();
	}
	
	private void CreateVipReminder()
	{
		vipReminder = TypedBaseCommand<VIPReminderCommand>.Create(this);
		// When the reminder completes, the store jumps to the VIP category and this command exits.
		vipReminder.OnComplete += HandleOnComplete;
		vipReminder.Run();
	}
	
	private void HandleOnComplete(BaseCommand command)
	{
		var link = new StoreDeepLink(StoreCategory.VIP);
		ApplicationCommand.instance.MenuDeeplinkInterject(link);
		Exit();
	}
	
	private void DestroyPanels()
	{
		if (creditPanel != null)
		{
			creditPanel.Destroy();
		}
	}
	
	// Navigation Utility
	private void DisallowNav()
	{
		// Applies the no-navigation template to the handle and pushes it to the nav bar.
		navHandle = MenuNavCommand.TemplateDisallowNavigation(navHandle);
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}
	
	private void AllowNav()
	{
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		// This restores a soft-and-premium currency display, while CreateHandle set premium only.
		navHandle.currencyDisplay = MenuNavCommand.SoftAndPremium;
		navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
		
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}

	private void SubscribeToUserUpdate()
	{
		// UserLogic's event is static, so OnDestroy must unsubscribe. Otherwise the handler stays
		// attached after the command is gone.
		UserLogic.OnVipUpdate += OnVipUpdate;
	}
	private void UnsubscribeFromUserUpdate()
	{
		UserLogic.OnVipUpdate -= OnVipUpdate;
	}
	private void OnVipUpdate(UserVipStatusResult oldStatus, UserVipStatusResult newStatus)
	{
		StartCoroutine(VipStatusChange(oldStatus, newStatus));
	}
	private IEnumerator VipStatusChange(UserVipStatusResult oldStatus, UserVipStatusResult newStatus)
	{
		// This is the case where the status changes on Login.
		// Since this Create function goes before status is updated.
		if (vipReminder == null)
		{
			yield break;
		}
		
		DisableNavigation();
		
		yield return StartCoroutine(vipReminder.AnimateVipProgress(oldStatus, newStatus));
		
		EnableNavigation();
	}
	
	private void DisableNavigation()
	{
		DisallowNav();
		// Stops the click loop so purchases cannot start while the VIP progress animates.
		StopCoroutine(ClickRoutine);
	}
	private void EnableNavigation()
	{
		AllowNav();
		// A fresh loop is started, and it creates a new click listener from the panel.
		ClickRoutine = StartCoroutine(CommandNav());
	}

	protected override void OnExit()
	{
		// Exit Extra fast as the panel stays for animation.
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		
		OnDestroy();
		
		base.OnExit();
	}
	
	protected override void OnDestroy()
	{
		UnsubscribeFromUserUpdate();
		
		if (vipReminder != null)
		{
			vipReminder.Destroy();
		}
		
		DestroyPanels();
	}

	private void AnimateBar()
	{
		UserVipStatusResult oldStatus = new UserVipStatusResult();
		oldStatus.level = 0;
		oldStatus.points = 3;

		UserVipStatusResult newStatus = new UserVipStatusResult();
		newStatus.level = 2;
		newStatus.points = 45;

		UserLogic.VipTest(oldStatus, newStatus);
	}
	private void OnGUI()
	{
	}
}
