/*
 * Runs the in-game store screen as a command. OnRun subscribes to VIP updates, registers a
 * navigation handle, builds the panels and starts the Store coroutine, which opens Packs or the
 * deep link's category. A single click loop, ListenForStoreClick, is restarted each time a
 * category is initialised. It sends toggle, buy, details and sign-in clicks to coroutines that
 * load categories, show detail panels or run purchases. Purchases run request or platform purchase
 * commands, then opening commands whose completion leads to EndPurchaseFlow. The fields
 * currentCategory, deepLink, waitForPurchaseCompletion and navHandle are shared state that these
 * coroutines read and rewrite, and every navHandle change is pushed through MenuNavCommand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;
using UnityEngine;

public class StoreCommand : TypedBaseCommand<StoreCommand>
{
	/// <summary>
	/// CreatePanels creates the four store panels and the VIP progress panel during OnRun, and
	/// DestroyPanels removes them from OnDestroy. SwitchViewTo shows the one panel that matches a
	/// category and hides the others.
	/// </summary>
	private StoreVirtualGoodsPanel storeVirtualGoodsPanel;
	private StorePacksPanel storePacksPanel;
	private StorePlayerPackPanel storePlayerPackPanel;
	private StoreNavPanel storeNavPanel;
	private VIPProgressPanel vipProgressPanel;
    /// <summary>
    /// VIPFTE sets this when the VIP first-time experience is shown. ShowVip runs EndVIPFTE
    /// whenever this field is non-null.
    /// </summary>
    private VIPFTEPanel vipFTEPanel;
    /// <summary>
    /// LoadVirtualGoodImages creates this loading overlay only when images are pending and sets it
    /// back to null once they have all arrived. Suspend, resume and DestroyPanels act on it only
    /// when it is non-null.
    /// </summary>
    private ActivityPanel activityPanel;
	
	/// <summary>
	/// The category whose content is loaded. Click handlers compare against it to skip reloading
	/// the category already shown, and the purchase code uses it to choose a path. LoadVirtualGoods
	/// and LoadPlayerPacks set it after loading, and ShowVip sets it when VIP is shown.
	/// </summary>
	private StoreCategory currentCategory = StoreCategory.Packs;
	/// <summary>
	/// Aggregate listener that the click loop refills with the four panels' listeners on every pass
	/// and detaches before each click is handled.
	/// </summary>
	private ClickListener allStoreClickListener = new ClickListener();
	
	/// <summary>
	/// Pending deep link. While it is non-null, ListenForStoreClick ignores clicks. LoadCategory
	/// clears it when it finishes, and ShowVip clears it when it starts.
	/// </summary>
	private StoreDeepLink deepLink;
	
	/// <summary>
	/// Player pack definitions cached by LoadPlayerPacksData. A player pack purchase overwrites its
	/// purchasedSkus, and the expiration handler reads ExpiresOn from it.
	/// </summary>
	private PositionalPlayerPackDefsResult currentPlayerPackData;
	
	private PackOpeningCommand packOpeningCommand;
	private PlayerPackOpeningCommand playerPackOpeningCommand;
	private VIPReminderCommand vipReminder;
	
	private MenuNavCommand.NavHandle navHandle;
	
	/// <summary>
	/// Becomes true once player pack data has been fetched successfully. RefreshPlayerPacksData
	/// resets it to force a new request.
	/// </summary>
	private bool hasAlreadyLoadedPlayerPacksData = false;
	/// <summary>
	/// OnVipUpdate sets this flag, and VipStatusChange waits while it is true. EndPurchaseFlow and
	/// ShowBackButton clear it, so the VIP animation starts only after the purchase flow ends or
	/// fails.
	/// </summary>
	private bool waitForPurchaseCompletion = false;
	
	/// <summary>
	/// Handle of the most recently started click loop. InitStore and VipStatusChange overwrite it
	/// each time they start a new loop.
	/// </summary>
	private Coroutine listenForStoreClicksRoutine;
	private Coroutine vipStatusChangeRoutine;
	
	/// <summary>
	/// Stores the deep link on the new command before it runs, so Store opens the linked category
	/// instead of Packs.
	/// </summary>
	public static StoreCommand Create(BaseCommand parent, StoreDeepLink link)
	{
		StoreCommand cmd = Create(parent);
		cmd.deepLink = link;
		return cmd;
	}
	
	/// <summary>
	/// The subscription comes first so VIP updates raised during loading already reach OnVipUpdate.
	/// The panels must exist before Store runs, because the click loop it starts reads their click
	/// listeners.
	/// </summary>
	protected override void OnRun()
	{
		SubscribeToUserUpdate();
		CreateHandle();
		CreatePanels();
		StartCoroutine(Store());
	}
	
	/// <summary>
	/// Retargets a store that is already running. Any open pack opening command is torn down and a
	/// fresh nav handle is registered. deepLink is assigned before the toggle is switched, so the
	/// click loop skips clicks until ActivateDeepLink has finished loading.
	/// </summary>
	public void SwitchToDeepLink(StoreDeepLink deepLink)
	{
		if (packOpeningCommand != null)
		{
			packOpeningCommand.Exit();
			packOpeningCommand.Destroy();
			packOpeningCommand = null;
		}
		
		CreateHandle();
		SwitchViewTo(currentCategory);
		this.deepLink = deepLink;
		storeNavPanel.SwitchToggleTo(deepLink.category);
		StartCoroutine(ActivateDeepLink());
	}
	
	/// <summary>
	/// Clearing the cache flag makes the next LoadPlayerPacksData call request fresh data. The
	/// reload itself happens only when Players is the category shown; otherwise the data is
	/// refetched the next time Players is loaded.
	/// </summary>
	public IEnumerator RefreshPlayerPacksData()
	{
		hasAlreadyLoadedPlayerPacksData = false;
	
		if (currentCategory == StoreCategory.Players && allStoreClickListener != null) 
		{
			// The old loop is stopped and its listeners detached before the reload, so that two
			// loops never handle the same clicks.
			StopCoroutine(listenForStoreClicksRoutine);
			allStoreClickListener.DetachAll();
			// Reloading Players reruns LoadPlayerPacks, whose InitStore starts a fresh
			// ListenForStoreClick; a listener is started here only when that reload did not happen.
			yield return StartCoroutine(LoadCategory(StoreCategory.Players));
			if (!hasAlreadyLoadedPlayerPacksData)
			{
				listenForStoreClicksRoutine = StartCoroutine(ListenForStoreClick());
			}
		}
	}
	
	/// <summary>
	/// Counts one pending image for each good with a non-empty assetUrl and decrements the count in
	/// the shared callback. The coroutine then waits frame by frame until the count reaches zero.
	/// For example, with three goods of which one has no assetUrl, pendingImages reaches 2 and the
	/// overlay stays up until both callbacks have fired. When nothing is queued, no overlay is
	/// created.
	/// </summary>
	private IEnumerator LoadVirtualGoodImages(List<VirtualGoodResult> goodsList) 
    { 
        // kill off any pending callbacks
        ImageLoader.instance.Remove(this);

        int pendingImages = 0;

        ImageLoader.TextureCallback callback = delegate(string url, Texture2D tex) {
            pendingImages--;
        };

        // enqueue new images
        foreach (VirtualGoodResult vgr in goodsList)
        {
            if (!String.IsNullOrEmpty(vgr.assetUrl)) 
            {
                pendingImages++;
                ImageLoader.instance.Load(this, MediaProvider.GetExpandedMediaUrl(vgr.assetUrl), callback);
            }
        }

        if (pendingImages == 0) yield break;

        activityPanel = ActivityPanel.Create();
        activityPanel.message = "Loading items";
        activityPanel.AllowCancel = true;
        // The cancel button calls HandleClickCancel, which completes the command.
        EventDelegate.Add(activityPanel.cancelButton.onClick, HandleClickCancel, true);
        activityPanel.Load(0);

        while (pendingImages > 0) yield return null;

		activityPanel.Destroy();
		activityPanel = null;

        yield break;
    }
	
	/// <summary>
	/// Entry coroutine started by OnRun. The click loop starts before any category loads.
	/// CheckForFTE runs before the deep link is read, because it may drop a VIP deep link when the
	/// first-time VIP experience is due.
	/// </summary>
	private IEnumerator Store()
	{
		yield return 1;//having one frame delay prior, this fixes the lingering tooltip issue appearing on top of the current panel

        var category = StoreCategory.Packs;
		
		listenForStoreClicksRoutine = StartCoroutine(ListenForStoreClick());
		
        CheckForFTE();
		
        if (deepLink != null)
        {
            category = deepLink.category;
			storeNavPanel.SwitchToggleTo(category);
			// For a VIP link, ActivateDeepLink starts ShowVip without waiting for it, so this
			// yield returns at once.
			yield return StartCoroutine(ActivateDeepLink());
        }
		else
		{
			yield return StartCoroutine(LoadCategory(category));
		}
	}
	
	/// <summary>
	/// VIP links go to ShowVip, which clears deepLink itself. For any other category the link stays
	/// set while that category loads, so clicks are ignored during the load, and it is cleared
	/// afterwards.
	/// </summary>
	private IEnumerator ActivateDeepLink()
	{
		if(deepLink.category == StoreCategory.VIP)
		{
			StartCoroutine(ShowVip());
		}
		else
		{
			yield return StartCoroutine(LoadCategory(deepLink.category));
			deepLink = null;
		}
	}
	
	/// <summary>
	/// Picks the loader for the category. For Players, the data is fetched or taken from the cache,
	/// and the panel is filled only if the data was obtained; on a failed request
	/// LoadPlayerPacksData has already exited the command. VIP is not handled here and falls to the
	/// default branch, which only logs. deepLink is cleared in every case.
	/// </summary>
	private IEnumerator LoadCategory(StoreCategory category)
	{
		switch(category) 
		{
		case StoreCategory.Packs: 
			yield return StartCoroutine(LoadVirtualGoods(category));
			break;
		case StoreCategory.Bundles:
			yield return StartCoroutine(LoadVirtualGoods(category));
			break;
		case StoreCategory.Players:
			yield return StartCoroutine(LoadPlayerPacksData());
			if (!hasAlreadyLoadedPlayerPacksData)
			{
				break;
			}
			LoadPlayerPacks(category, currentPlayerPackData);
			ConfigurePlayerPackExpirationTimer();
			break;
		default:
			Debug.LogError("Category of " + category + " is not recognized");
			break;
		}
		
		// Clearing the link here ends the window in which ListenForStoreClick ignores clicks.
		deepLink = null;
	}
	
	/// <summary>
	/// First clears the store to an empty list for the category, so old entries are gone while
	/// images load. Packs always load. Bundles need a signed-in platform user except in the editor;
	/// otherwise the not-signed-in message is shown, the category stays empty and currentCategory
	/// is not changed. For Bundles, the code then makes sure the product list is present and
	/// confirms leftover transactions before the entries are built.
	/// </summary>
	private IEnumerator LoadVirtualGoods(StoreCategory category)
	{
		List<VirtualGoodResult> goodsList = new List<VirtualGoodResult>();
		ClearStore(category);
		if (category == StoreCategory.Packs) 
		{
			storeNavPanel.HideNotSignedInMessage();
			goodsList = ApplicationSession.Instance.packDefs;
		} 
		else if (category == StoreCategory.Bundles) 
		{
			if (!PurchaseLogic.IsSignedIn && !Application.isEditor)
			{
				storeNavPanel.NotSignedIn();
				yield break;
			}
			storeNavPanel.HideNotSignedInMessage();
			// bundleDefs is converted to a list of the base type so that both categories pass the
			// same list type to InitStore and the images loader.
			goodsList = ApplicationSession.Instance.bundleDefs.Cast<VirtualGoodResult>().ToList();
		}
		else 
		{
			throw new Exception("Unknown store category: " + category);
		}
		
		yield return StartCoroutine(LoadVirtualGoodImages(goodsList));
		
		if(category == StoreCategory.Bundles) 
		{
			if(!PurchaseLogic.IsProductListPresent)
			{
				VerifyProductListCommand verifyProductListCommand = PurchaseCommandFactory.CreateVerifyProductListCommand(this);
				yield return StartCoroutine(verifyProductListCommand.RunAndWait ());
				verifyProductListCommand.Destroy();
			}
			
			// Navigation is disabled while outstanding transactions are confirmed and set back to
			// back-only afterwards, so the user cannot leave during confirmation.
			if (PurchaseLogic.HasUnfinishedTransactions) 
			{
				navHandle = MenuNavCommand.TemplateDisallowNavigation(navHandle);
				MenuNavCommand.Instance.UpdateHandle(navHandle);
				ConfirmPurchasesCommand confirmPurchasesCommand = PurchaseCommandFactory.CreateConfirmPurchasesCommand(this);
				yield return StartCoroutine(confirmPurchasesCommand.RunAndWait ());
				confirmPurchasesCommand.Destroy();
				navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
				MenuNavCommand.Instance.UpdateHandle(navHandle);
			}
		}
		
		// Set only after images, the product list and confirmations are done. The early
		// not-signed-in exit above leaves the previous category in place.
		currentCategory = category;
		InitStore(category, goodsList);
		ShowReminderPanel();
	}
	
	/// <summary>
	/// Cached after the first success. On failure Exit is called and the response is not read.
	/// </summary>
	private IEnumerator LoadPlayerPacksData() 
	{
		if(hasAlreadyLoadedPlayerPacksData) 
		{
			yield break;
		}
		
		var playerPacksDataRequest = new GetPositionalPlayerPackDefsRequest();
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, playerPacksDataRequest, "Getting Player Packs");
		yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			Exit();
			yield break;
		}
		
		currentPlayerPackData = playerPacksDataRequest.response.result;
		
		hasAlreadyLoadedPlayerPacksData = true;
	}
	
	/// <summary>
	/// Runs when the nav panel's player pack timer expires. It refreshes the data, then restarts
	/// the countdown from currentPlayerPackData.ExpiresOn with the multiple-hours span type.
	/// </summary>
	private IEnumerator OnPlayerPackExpirationTimerExpiredAux()
	{
		yield return StartCoroutine(RefreshPlayerPacksData());
		
		storeNavPanel.playerPackExpirationTimer.Init(TimerEntry.TimerType.PlayerPacksRefresh
		                                            ,currentPlayerPackData.ExpiresOn
		                                            ,TimerEntry.OriginalDurationSpanType.MultipleHours);
		
		storeNavPanel.playerPackExpirationTimer.RefreshTimerCountdown();
	}
	
	/// <summary>
	/// Each pass re-appends the four panel listeners, waits on the aggregate listener, pops the
	/// clicked object and handles it. Every handler is awaited before the next pass starts, so one
	/// click action runs at a time. If the listener is empty after the wait, the loop ends.
	/// </summary>
	private IEnumerator ListenForStoreClick()
	{
		ClickListener storeVirtualGoodsClick = storeVirtualGoodsPanel.CreateClicklistener();
		ClickListener storePacksClick = storePacksPanel.CreateClicklistener();
		ClickListener storePlayerPackClick = storePlayerPackPanel.CreateClicklistener();
		ClickListener storeNavClick = storeNavPanel.CreateClicklistener();
		
		while(true)
		{	
			allStoreClickListener.Append(storeVirtualGoodsClick);
			allStoreClickListener.Append(storePacksClick);
			allStoreClickListener.Append(storePlayerPackClick);
			allStoreClickListener.Append(storeNavClick);
			
			yield return StartCoroutine(allStoreClickListener);
			
			// when scene is destroyed
			if(allStoreClickListener.IsEmpty()) 
			{
				yield break;
			}
			
			var clickTarget = allStoreClickListener.Pop();
			
			// ignore mouse clicks while switching to deep link
			if(deepLink != null) 
			{
				continue;
			}
			
			// unsubscribe event listeners
			if(allStoreClickListener != null) 
			{
				// Listeners are detached before the handler runs and appended again at the top of
				// the next pass.
				allStoreClickListener.DetachAll();
			}
			
			// This check is not part of the else chain below, so after sign-in the same object is
			// still tested against the toggles and buttons.
			if(clickTarget == storeNavPanel.platformSignInButton.gameObject)
			{
			    yield return StartCoroutine(PlatformSignIn());
			}

			// IsClickedToggle also requires the toggle's value to be true, so a click that turns a
			// toggle off loads nothing.
			if (IsClickedToggle(storeNavPanel.packsToggle, clickTarget))
			{			
				if (currentCategory != StoreCategory.Packs) 
				{
					HideVipProgressPanel();
					HideReminderPanel();
					yield return StartCoroutine(LoadCategory(StoreCategory.Packs));
				}
			}
			else if (IsClickedToggle(storeNavPanel.specialsToggle, clickTarget))
			{			
				if (currentCategory != StoreCategory.Bundles) 
				{
					HideVipProgressPanel();
					yield return StartCoroutine(LoadCategory(StoreCategory.Bundles));
					// Only the Bundles branch shows the VIP reminder again after loading.
					// ShowReminderPanel acts only when currentCategory is Bundles.
					ShowReminderPanel();
				}
			}
			else if(IsClickedToggle(storeNavPanel.playersToggle, clickTarget))
			{	
				if(currentCategory != StoreCategory.Players) 
				{
					HideVipProgressPanel();
					HideReminderPanel();
					yield return StartCoroutine(LoadCategory(StoreCategory.Players));
				}
			}
			else if (IsClickedToggle(storeNavPanel.vipToggle, clickTarget)) 
			{	
                // VIP is shown every time its toggle is clicked on; there is no currentCategory
                // check.
                yield return StartCoroutine(ShowVip());
			}
			else if (clickTarget.name.Contains ("ButtonBuy")) 
			{
				HideVipProgressPanel();
				HideReminderPanel();
				// The purchase path follows currentCategory: Packs and Bundles use virtual good
				// entries and Players uses player pack entries. In VIP nothing is bought, though
				// the panels are still hidden.
				if(IsVirtualGoodCategory(currentCategory)) 
				{
					yield return StartCoroutine (StartVirtualGoodPurchase(clickTarget.GetComponentInParent<VirtualGoodEntry>()));
				} 
				else if (currentCategory == StoreCategory.Players) 
				{
					yield return StartCoroutine (StartPlayerPackPurchase(clickTarget.GetComponentInParent<PlayerPackEntry>()));
				}
			}
			else if(clickTarget.name.Contains("Details")) 
			{
				// A details button is matched to a virtual good entry first, and only then to a
				// player pack entry.
				if(clickTarget.GetComponentInParent<VirtualGoodEntry>() != null)
				{
					yield return StartCoroutine(ShowVirtualGoodDetailPanel(clickTarget.GetComponentInParent<VirtualGoodEntry>()));
				}
				else if(clickTarget.GetComponentInParent<PlayerPackEntry>() != null)
				{
					yield return StartCoroutine(ShowPlayerPackDetailPanel(clickTarget.GetComponentInParent<PlayerPackEntry>()));
				}
			}
		}
	}
	
	private bool IsClickedToggle(UIToggle toggleToEvaluate, GameObject clickTarget)
	{
		return ((clickTarget == toggleToEvaluate.gameObject) && toggleToEvaluate.value);
	}
	
    /// <summary>
    /// Skipped in the editor. Shows the achievement view, then polls each frame until
    /// authentication is no longer in progress or 30 seconds of real time pass;
    /// realtimeSinceStartup keeps counting even when timeScale is 0. On success, Bundles is
    /// reloaded so the signed-in content replaces the not-signed-in message.
    /// </summary>
    private IEnumerator PlatformSignIn()
    {
        if (Application.isEditor) yield break;

        AchievementManager.instance.ShowView();

        var timeout = Time.realtimeSinceStartup + 30f;

        while (Time.realtimeSinceStartup < timeout &&
               AchievementManager.instance.authenticateInProgress)
            yield return null;

        if (AchievementManager.instance.IsAuthenticated)
        {
            yield return StartCoroutine(LoadCategory(StoreCategory.Bundles));
        }

        yield break;
    }
    
    /// <summary>
    /// Goods with an in-app item are bought through the platform store outside the editor.
    /// Everything else, including in-app goods in the editor, is paid with in-game currency. A
    /// currency shortfall shows the insufficient-funds flow and stops before any UI is hidden.
    /// </summary>
    private IEnumerator StartVirtualGoodPurchase(VirtualGoodEntry virtualGoodEntry)
    {
    	if(virtualGoodEntry.InAppPurchaseItem != null && !Application.isEditor)
		{
			yield return StartCoroutine (PurchaseInAppItem(virtualGoodEntry));
		}
		else
		{
			if( !GameLogic.HasEnoughCurrency(virtualGoodEntry.good.price, virtualGoodEntry.good.currency) ) 
			{
				yield return StartCoroutine(ShowInsufficientFundsMessage(virtualGoodEntry.good.currency, storeVirtualGoodsPanel));
				yield break;
			}
			  
			HideStoreBackground();
			DisablePanelButtons();
			// HandleVirtualGoodPurchase starts the server request as its own coroutine, so this
			// method returns before the purchase completes.
			HandleVirtualGoodPurchase(currentCategory, virtualGoodEntry.good); 
		}
    }
	
	/// <summary>
	/// Runs the platform purchase, then shows a confirmation titled by the result state; a Failed
	/// result shows the message from the purchase result. Any result other than success ends at
	/// ShowBackButton. On success the bundles panel is rebuilt, an opening animation plays when the
	/// SKU calls for it, and the reward reveal follows only if the container holds a pack-type
	/// item.
	/// </summary>
	private IEnumerator PurchaseInAppItem(VirtualGoodEntry virtualGoodEntry)	
	{
		PurchaseCommand purchaseCommand = PurchaseCommandFactory.CreatePurchaseCommand(this, virtualGoodEntry.InAppPurchaseItem.id);
		yield return StartCoroutine(purchaseCommand.RunAndWait ());
		purchaseCommand.Destroy();

		PurchaseResult purchaseResult = purchaseCommand.result;
		bool success = purchaseResult.state == PurchaseResult.State.Success;
		string title = String.Empty;
		string message = String.Empty;
		
		switch(purchaseCommand.result.state)  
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
		
		// The dialog is skipped when a state matches none of the cases above, or when a Failed
		// result carries an empty message.
		if(!String.IsNullOrEmpty(title) && !String.IsNullOrEmpty(message))
		{
			ConfirmationCommand confirm = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm, null, message, title, null, false);
			yield return StartCoroutine(confirm.RunAndWait ());
			confirm.Destroy();
		}

		if(!success) 
		{
			ShowBackButton();
			yield break;
		}
			
		DisablePanelButtons();
		
		// Rebuilding from the current bundleDefs makes the panel show the bundle definitions as
		// they stand after the purchase.
		storeVirtualGoodsPanel.Init(StoreCategory.Bundles, ApplicationSession.Instance.bundleDefs.Cast<VirtualGoodResult>().ToList());
	
		if(BundleOpeningCommand.ShowBundleOpening(purchaseResult.sku)) 
		{
			yield return StartCoroutine(ShowBundleOpening(purchaseResult));
		}
		
		// there are specific messages when packs are present
		if(ShowPackOpeningFromBundle(purchaseResult.itemContainer)) 
		{
			ShowCollectBundleReward(virtualGoodEntry.good.displayName, purchaseResult.itemContainer);
		}
		else 
		{
			EndPurchaseFlow();
		}
	}

    /// <summary>
    /// Waits for the panel's closing sequence, then destroys the panel, records that the experience
    /// was seen, and restores the nav bar that HideElementsForFTE hid.
    /// </summary>
    private IEnumerator EndVIPFTE()
    {
        yield return StartCoroutine(vipFTEPanel.EndFTE());

        vipFTEPanel.Destroy();
        VIPLogic.RecordVIPFTE();

        ShowElementsAfterFTE();
    }
	
	/// <summary>
	/// Hides the back button, the currencies and every store panel for the opening animation, then
	/// shows the current category again. The back button stays hidden here; both callers go on to
	/// EndPurchaseFlow, directly or after the reward reveal, which makes it visible again.
	/// </summary>
	private IEnumerator ShowBundleOpening(PurchaseResult purchaseResult) 
	{
        navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
        navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
        SetStorePanelsHidden(true);
		
		BundleOpeningCommand bundleOpeningCommand = BundleOpeningCommand.Create(this, purchaseResult);
		yield return StartCoroutine(bundleOpeningCommand.RunAndWait ());
		bundleOpeningCommand.Destroy();
		
		SwitchViewTo(currentCategory);
	}
	
	/// <summary>
	/// Runs the insufficient-funds command over the given panel and waits for it to close.
	/// </summary>
	private IEnumerator ShowInsufficientFundsMessage(CurrencyType currencyType, BasePanel currentPanel)
	{
		InsufficientFundsCommand ifc = InsufficientFundsCommand.Create(this, currencyType, currentPanel);
        yield return StartCoroutine(ifc.RunAndWait());
		ifc.Destroy();
	}
	
	/// <summary>
	/// Sends the pack purchase to the server; on failure ShowBackButton restores the store. On
	/// success the user's data is updated from the response before the reward reveal starts. The
	/// reveal's completion handler then runs EndPurchaseFlow.
	/// </summary>
	private IEnumerator CompletePackPurchase(VirtualGoodResult virtualGood)
	{
		PurchasePackRequest packRequest = new PurchasePackRequest();
		packRequest.args.sku = virtualGood.sku;
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, packRequest, "PURCHASING PACK");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			ShowBackButton();
			yield break;
		}

        UserLogic.HandlePurchaseBundle(packRequest.response.result);
        ShowBundleOpeningFromRequest(packRequest, virtualGood.displayName);
	}
	
	/// <summary>
	/// Works like the pack path but for bundles. On failure, any pending VIP animation is stopped
	/// and the wait flag is cleared. On success the purchase is settled and the opening animation
	/// plays when the SKU calls for it. The reward reveal then starts or the flow ends directly,
	/// and finally the bundles panel is rebuilt.
	/// </summary>
	private IEnumerator CompleteBundlePurchase(VirtualGoodResult virtualGood) 
	{
		PurchaseBundleRequest bundleRequest = new PurchaseBundleRequest();
		bundleRequest.args.sku = virtualGood.sku;
		
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, bundleRequest, "PURCHASING BUNDLE");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			ShowBackButton();
			
			if(vipStatusChangeRoutine != null)
			{
				StopCoroutine(vipStatusChangeRoutine);
			}
			
			waitForPurchaseCompletion = false;

            Debug.LogWarning("PURCHASE IN APP ITEM " + waitForPurchaseCompletion);

			yield break;
		}
		
		UserLogic.SettlePurchase(bundleRequest.response.result);
		
		PurchaseResult purchaseResult = new PurchaseResult(bundleRequest.response.result);
		
		if(BundleOpeningCommand.ShowBundleOpening(purchaseResult.sku)) 
		{
			yield return StartCoroutine(ShowBundleOpening(purchaseResult));
		}
		
		ShowBundleOpeningFromRequest(bundleRequest, virtualGood.displayName);
		
		allStoreClickListener.DetachAll();
		storeVirtualGoodsPanel.Init(StoreCategory.Bundles, ApplicationSession.Instance.bundleDefs.Cast<VirtualGoodResult>().ToList()); 
	}
	
	/// <summary>
	/// Sends one player pack purchase to the server. On success the reward tier is derived from the
	/// pack's rank, and the reveal starts without being awaited. The purchased SKUs from the
	/// response replace the cached list rather than being added to it.
	/// </summary>
	private IEnumerator CompletePlayerPackPurchase(PositionalPlayerPackDefResult playerPack) 
	{
		var playerPackRequest = new PurchasePositionalPlayerPackRequest();
		playerPackRequest.args.sku = playerPack.sku;
		
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, playerPackRequest, "PURCHASING PLAYER PACK");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			ShowBackButton();
			yield break;
		}

        UserLogic.HandlePurchasePlayerPack(playerPackRequest.response.result);
        
		ShowCollectPlayerPackReward(playerPackRequest.response.result, EnumConverter.PlayerRankToRewardTier(playerPack.rank));
        
		// This is needed to update the UI properly if users purchase another player pack without refreshing the data.
		currentPlayerPackData.purchasedSkus = playerPackRequest.response.result.purchasedSkus;
		storePlayerPackPanel.StampPurchasedPlayerPacksAsSoldOut(currentPlayerPackData.purchasedSkus);
	}
	
	/// <summary>
	/// Checks currency before hiding any UI, and only the player pack panel's buttons are disabled.
	/// HandlePlayerPackPurchase goes ahead only when currentCategory is Players.
	/// </summary>
	private IEnumerator StartPlayerPackPurchase(PlayerPackEntry playerPackEntry)
	{
		if( !GameLogic.HasEnoughCurrency(playerPackEntry.playerPack.price, playerPackEntry.playerPack.currency) ) 
		{
			yield return StartCoroutine(ShowInsufficientFundsMessage(playerPackEntry.playerPack.currency, storePlayerPackPanel));
			yield break;
		}

		HideStoreBackground();
		storePlayerPackPanel.ButtonsEnabled(false);
		HandlePlayerPackPurchase(currentCategory, playerPackEntry.playerPack);	
	}
	
	/// <summary>
	/// Sold-out entries open nothing. Store panels are hidden while the details command runs, and
	/// the current category is restored afterwards. If the details result is Purchase, the same
	/// path as the Buy button runs.
	/// </summary>
	private IEnumerator ShowVirtualGoodDetailPanel(VirtualGoodEntry virtualGoodEntry)
	{
		if(virtualGoodEntry.IsSoldOut) 
		{
			yield break;
		}
		
		SetStorePanelsHidden(true);
		VirtualGoodDetailsCommand virtualGoodDetailsCommand = VirtualGoodDetailsCommand.Create(this, virtualGoodEntry, currentCategory);
		yield return StartCoroutine(virtualGoodDetailsCommand.RunAndWait ());
		virtualGoodDetailsCommand.Destroy();
		SwitchViewTo(currentCategory);
		
		if(virtualGoodDetailsCommand.result == VirtualGoodDetailsCommand.Result.Purchase) 
		{
			yield return StartCoroutine(StartVirtualGoodPurchase(virtualGoodEntry));
		}
	}
	
	/// <summary>
	/// Works like the virtual good details flow, but without a sold-out check.
	/// </summary>
	private IEnumerator ShowPlayerPackDetailPanel(PlayerPackEntry playerPackEntry)
	{
		SetStorePanelsHidden(true);
		PlayerPackDetailsCommand playerPackDetailsCommand = PlayerPackDetailsCommand.Create(this, playerPackEntry);
		yield return StartCoroutine(playerPackDetailsCommand.RunAndWait ());
		playerPackDetailsCommand.Destroy();
		SwitchViewTo(currentCategory);
		if(playerPackDetailsCommand.result == PlayerPackDetailsCommand.Result.Purchase) 
		{
			yield return StartCoroutine(StartPlayerPackPurchase(playerPackEntry));
		}
	}

    /// <summary>
    /// Clears the deep link first so clicks are handled again, then shows the progress panel. It
    /// finishes the first-time VIP experience if that panel exists, and only then makes VIP the
    /// current category and view.
    /// </summary>
    private IEnumerator ShowVip()
    {
        deepLink = null;

        ShowVipProgressPanel();
        HideReminderPanel();

        storeNavPanel.HideNotSignedInMessage();

        if (vipFTEPanel != null)
        {
            yield return StartCoroutine (EndVIPFTE());
        }

        currentCategory = StoreCategory.VIP;
        storeNavPanel.SwitchToggleTo(currentCategory);
        SwitchViewTo(currentCategory);
    }
	
	/// <summary>
	/// Started by OnVipUpdate. Does nothing if the reminder command was never created, which
	/// happens only when Bundles is shown. Otherwise it waits until waitForPurchaseCompletion is
	/// cleared. It then stops the click loop and disables the buttons while the reminder animates
	/// from the old status to the new one, and re-enables both afterwards.
	/// </summary>
	private IEnumerator VipStatusChange(UserVipStatusResult oldStatus, UserVipStatusResult newStatus)
	{
		if(vipReminder == null)
		{
			yield break;
		}
		
		while(waitForPurchaseCompletion)
		{
			yield return null;
		}
		
		DisablePanelButtons();
		
		if(listenForStoreClicksRoutine != null)
		{
			StopCoroutine(listenForStoreClicksRoutine);
		}
		
		yield return StartCoroutine(vipReminder.AnimateVipProgress(oldStatus, newStatus));
		
		EnablePanelButtons();
		listenForStoreClicksRoutine = StartCoroutine(ListenForStoreClick());
	}
	
	/// <summary>
	/// Maps an in-app product id to a store item by sku, then maps that item's itemSku to a bundle
	/// definition. Returns false if either lookup misses; otherwise returns whether the bundle type
	/// is Starter.
	/// </summary>
	private bool IsProductStarterBundle(InAppPurchaseItem purchaseItem)
	{
		var si = ApplicationSession.Instance.storeItems.Find(item => item.sku == purchaseItem.id);
		
		if(si == null)
		{
			return false;
		}
		
		var bundle = ApplicationSession.Instance.bundleDefs.Find (def => def.sku == si.itemSku);
		
		if(bundle == null)
		{
			return false;
		}

		return bundle.bundleType == BundleType.Starter;
	}
	
	/// <summary>
	/// True only for Packs and Bundles, the categories built from VirtualGoodResult lists.
	/// </summary>
	private bool IsVirtualGoodCategory(StoreCategory category)
	{
		switch(category) 
		{
		case StoreCategory.Packs:
			return true;
		case StoreCategory.Bundles:
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// True when any display item is a pack, a player pack or a training pack. Callers use it to
	/// choose between the reward reveal and ending the purchase flow directly.
	/// </summary>
	private bool ShowPackOpeningFromBundle(ItemContainerResult result)
	{
		return result.displayItems.Find(HasPack) != null;	
	}
	
	private bool HasPack (ItemResult ir) 
	{
		return (ir.itemType == ItemType.Pack || ir.itemType == ItemType.PlayerPack || ir.itemType == ItemType.TraningPack);
	}
	
	/// <summary>
	/// Initialises every panel for the category, passing null to the player pack panel. It then
	/// starts a new click loop whose handle overwrites listenForStoreClicksRoutine.
	/// </summary>
	private void InitStore(StoreCategory category, List<VirtualGoodResult> goodsList) 
	{
		storeNavPanel.Init(category);
		storeVirtualGoodsPanel.Init(category, goodsList);
		storePacksPanel.Init(category, goodsList);
		storePlayerPackPanel.Init(category, null);
		
		listenForStoreClicksRoutine = StartCoroutine(ListenForStoreClick());
	}
    
    private void HandleClickCancel()
    {
        NotifyComplete();
    }

    /// <summary>
    /// When the VIP first-time experience is due, a pending VIP deep link is dropped, so Store
    /// takes its else branch and loads Packs instead of ShowVip.
    /// </summary>
    private void CheckForFTE()
	{
		if(VIPLogic.ShowVIPFTE) 
		{
            if (deepLink != null && deepLink.category == StoreCategory.VIP)
            {
                deepLink = null;
            }

			VIPFTE();
		}
	}
    
	/// <summary>
	/// Hides the reminder and the whole nav bar, then plays the grandfathered variant for existing
	/// VIPs and the new-VIP variant for everyone else. EndVIPFTE undoes the hiding.
	/// </summary>
	private void VIPFTE() 
	{
        HideElementsForFTE();

        vipFTEPanel = VIPFTEPanel.Create();

		if (VIPLogic.IsVIP)
        {
            StartCoroutine(vipFTEPanel.ShowGrandfatheredFTE());
		}
		else
		{
            StartCoroutine(vipFTEPanel.ShowNewVIPFTE());
        }
	}
	
	/// <summary>
	/// Builds the category from an empty goods list and makes it the visible view, so stale entries
	/// disappear before new data arrives.
	/// </summary>
	private void ClearStore(StoreCategory category) 
	{
		InitStore(category, new List<VirtualGoodResult>());
		SwitchViewTo(category);
	}
	
	/// <summary>
	/// Clears to an empty list and sets currentCategory to Players, then rebuilds the view from the
	/// cached definitions, purchased SKUs and expiry time.
	/// </summary>
	private void LoadPlayerPacks(StoreCategory category, PositionalPlayerPackDefsResult playerPacksResult)
	{
		ClearStore(category);
		
		if(!PurchaseLogic.IsSignedIn && !Application.isEditor)
		{
			storeNavPanel.HideNotSignedInMessage();
		}
		
		currentCategory = StoreCategory.Players;
		InitStore(category, playerPacksResult.defs, playerPacksResult.purchasedSkus, playerPacksResult.ExpiresOn);
	}
	
	/// <summary>
	/// Passes the expiry time to the nav panel for its countdown, fills the player pack panel and
	/// stamps the already-purchased SKUs as sold out. It then starts a new click loop.
	/// </summary>
	private void InitStore(StoreCategory category, 
	                      List<PositionalPlayerPackDefResult> playerPacks, 
	                      List<string> purchasedPlayerPackSkus, 
	                      DateTime playerPackExpirationTime)
	{
		storeNavPanel.PlayerPackTimeRemaining = playerPackExpirationTime;
		
		storeNavPanel.Init(category);
		storeVirtualGoodsPanel.Init(category, null);
		storePlayerPackPanel.Init(category, playerPacks);
		storePlayerPackPanel.StampPurchasedPlayerPacksAsSoldOut(purchasedPlayerPackSkus);
		
		listenForStoreClicksRoutine = StartCoroutine(ListenForStoreClick());
	}

	/// <summary>
	/// Pack purchases always go to the reward reveal. Any other request is treated as a bundle
	/// purchase and is revealed only when the bundle contains a pack-type item; otherwise the
	/// purchase flow ends at once.
	/// </summary>
	private void ShowBundleOpeningFromRequest(Request request, string rewardDisplayName)
	{
		if(request is PurchasePackRequest) 
		{
			PurchasePackRequest purchasePackRequest = request as PurchasePackRequest;
			ShowCollectBundleReward(rewardDisplayName, purchasePackRequest.response.result.itemContainer);
		} 
		else 
		{
			PurchaseBundleRequest purchaseBundleRequest = request as PurchaseBundleRequest;
			if(!ShowPackOpeningFromBundle(purchaseBundleRequest.response.result.itemContainer))	
			{
				EndPurchaseFlow();
				return;
			}
			ShowCollectBundleReward(rewardDisplayName, purchaseBundleRequest.response.result.itemContainer);
		}
	}
	
	/// <summary>
	/// The Target check keeps repeated Players loads from attaching this handler more than once.
	/// After the first subscription, the delegate's Target is this command.
	/// </summary>
	private void ConfigurePlayerPackExpirationTimer()
	{
		if(storeNavPanel.playerPackExpirationTimer != null 
		   && storeNavPanel.playerPackExpirationTimer.OnTimerExpired.Target == null) 
		{
			storeNavPanel.playerPackExpirationTimer.OnTimerExpired += OnPlayerPackExpirationTimerExpired;
		}
	}
	
	/// <summary>
	/// Timer callbacks are plain methods, so the refresh is started here as a coroutine on this
	/// command.
	/// </summary>
	private void OnPlayerPackExpirationTimerExpired()
	{
		StartCoroutine(OnPlayerPackExpirationTimerExpiredAux());
	}

	/// <summary>
	/// Shows the panel that matches the category and hides the rest, while the nav panel always
	/// stays visible. For example, Bundles leaves only the virtual goods panel and the nav panel
	/// shown, and VIP shows only the progress panel and the nav panel.
	/// </summary>
	private void SwitchViewTo(StoreCategory category)
	{
        vipProgressPanel.Hide(category != StoreCategory.VIP);

		storeVirtualGoodsPanel.Hide(category != StoreCategory.Bundles);
		storePacksPanel.Hide(category != StoreCategory.Packs);
		storePlayerPackPanel.Hide(category != StoreCategory.Players);
		
		storeNavPanel.Hide(false);
	}
	
	/// <summary>
	/// Recovery after a failed or cancelled purchase. It stops any pending VIP animation, clears
	/// the wait flag, shows the current category again and leaves only back navigation.
	/// </summary>
	private void ShowBackButton()
	{
		if(vipStatusChangeRoutine != null)
		{
			StopCoroutine(vipStatusChangeRoutine);
		}
		
		waitForPurchaseCompletion = false;
		
		SwitchViewTo(currentCategory);
		navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}
	
	/// <summary>
	/// Hides or shows all four store panels together and leaves the VIP progress panel as it is.
	/// </summary>
	private void SetStorePanelsHidden(bool isHidden) 
	{
		storeVirtualGoodsPanel.Hide(isHidden);
		storePacksPanel.Hide(isHidden);
		storePlayerPackPanel.Hide(isHidden);
		storeNavPanel.Hide(isHidden);
	}
	
	private void ShowVipProgressPanel()
	{
		vipProgressPanel.Hide(false);
		vipProgressPanel.ShowEmitters();
	}

	private void HideVipProgressPanel()
	{
		vipProgressPanel.Hide(true);
		vipProgressPanel.HideEmitters();
	}
	
	/// <summary>
	/// Acts only on Bundles. The reminder command is created and run the first time it is needed.
	/// </summary>
	private void ShowReminderPanel()
	{
		if(currentCategory != StoreCategory.Bundles)
		{
			return;
		}
		
		CreateVipReminder();
		vipReminder.ShowPanel();
	}
	
	private void HideReminderPanel()
	{
		if(vipReminder != null)
		{
			vipReminder.HidePanel();
		}
	}
	
	/// <summary>
	/// Hides the whole nav bar while a purchase request runs. EndPurchaseFlow or ShowBackButton
	/// brings it back.
	/// </summary>
	private void HideStoreBackground()
	{
		navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}
	
	/// <summary>
	/// For Packs, any pending VIP animation is stopped and the wait flag is cleared before the
	/// request. For Bundles the flag is kept, so a VIP update waits until EndPurchaseFlow or
	/// ShowBackButton clears it. Any other category does nothing.
	/// </summary>
	private void HandleVirtualGoodPurchase(StoreCategory category, VirtualGoodResult virtualGood) 
	{
		switch(category) 
		{
			case StoreCategory.Packs:  
			
				if(vipStatusChangeRoutine != null)
				{
					StopCoroutine(vipStatusChangeRoutine);
				}
				
				waitForPurchaseCompletion = false;
				
				StartCoroutine(CompletePackPurchase(virtualGood));
				break;
			case StoreCategory.Bundles: 
				StartCoroutine(CompleteBundlePurchase(virtualGood));
				break;
		}
	}
	
	private void HandlePlayerPackPurchase(StoreCategory category, PositionalPlayerPackDefResult playerPack)
	{
		if(category != StoreCategory.Players) 
		{
			return;
		}
		StartCoroutine(CompletePlayerPackPurchase(playerPack));
	}

	/// <summary>
	/// Hides the store panels and the currencies, then runs the player pack opening command. Its
	/// completion handler destroys the command and ends the purchase flow.
	/// </summary>
	private void ShowCollectPlayerPackReward(PurchasePositionalPlayerPackResult result, RewardTier playerPackRewardTier)
	{
		SetStorePanelsHidden(true);
		navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
		playerPackOpeningCommand = PlayerPackOpeningCommand.Create(this, result, playerPackRewardTier);
		playerPackOpeningCommand.OnComplete += OnStoreItemOpeningCommandComplete;
		playerPackOpeningCommand.Run();
	}

    private void HideElementsForFTE()
    {
        HideReminderPanel();

        navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    private void ShowElementsAfterFTE()
    {
        navHandle = SetCurrenciesAndButtonStates(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }
	
	/// <summary>
	/// Each panel is destroyed only if it was created. The timer handler is removed only when the
	/// nav panel exists, because the timer is reached through that panel.
	/// </summary>
	private void DestroyPanels()
	{
        if (activityPanel != null)
        {
            activityPanel.Destroy();
        }

		if (storeVirtualGoodsPanel != null)
		{
			storeVirtualGoodsPanel.Destroy();
		}	
		
		if (storePacksPanel != null)
		{
			storePacksPanel.Destroy();
		}
		
		if (storePlayerPackPanel != null)
		{
			storePlayerPackPanel.Destroy();
		}
		
		if (storeNavPanel != null)
		{
			storeNavPanel.Destroy();
			DeconfigurePlayerPackExpirationTimer();
		}
		
		if (vipProgressPanel != null)
		{
			vipProgressPanel.Destroy();
		}
	}
    
	/// <summary>
	/// Registers a new nav handle whose back button calls OnBackButton, using the default currency
	/// and button state. SwitchToDeepLink calls this again on a store that is already running.
	/// </summary>
	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;
		navHandle = SetCurrenciesAndButtonStates(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	/// <summary>
	/// Created at most once; OnDestroy destroys it.
	/// </summary>
	private void CreateVipReminder() 
	{
		if(vipReminder == null)
		{
			vipReminder = TypedBaseCommand<VIPReminderCommand>.Create(this); 
			vipReminder.Run();		
		}
	}
	
	private void CreatePanels()
	{
		CreateStoreVirtualGoodsPanel();
		CreatePacksPanel();
		CreateStorePlayerPackPanel();
		CreateStoreNavPanel();
        CreateVIPProgressPanel();
	}
	
	private void CreateStoreVirtualGoodsPanel()
	{
		storeVirtualGoodsPanel = StoreVirtualGoodsPanel.Create();
	}
	
	private void CreatePacksPanel()
	{
		storePacksPanel = StorePacksPanel.Create();
	}
	
	private void CreateStorePlayerPackPanel()
	{
		storePlayerPackPanel = StorePlayerPackPanel.Create();
	}
	
	private void CreateStoreNavPanel()
	{
		storeNavPanel = StoreNavPanel.Create();
	}

    private void CreateVIPProgressPanel()
    {
        vipProgressPanel = VIPProgressPanel.Create();
        vipProgressPanel.Init();
    }
	
	/// <summary>
	/// Exits the store and asks the application to open the main menu.
	/// </summary>
	private void OnBackButton()
	{
		Exit();
		ApplicationCommand.instance.MenuDeeplinkInterject(new MainMenuDeepLink());
	}

	/// <summary>
	/// When there is more than one sub-container, the opening shows a generic multi-item message
	/// and gets no name; otherwise it gets the reward's display name. For example, 3 sub-containers
	/// give multiItemMessage true and singleItemMessage null, while null or a single sub-container
	/// give false and the display name.
	/// </summary>
	private void ShowCollectBundleReward(string rewardDisplayName, ItemContainerResult result)  
	{
		SetStorePanelsHidden(true);
		navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
		
		var multiItemMessage = result.subContainers != null && result.subContainers.Count > 1;
		var singleItemMessage = multiItemMessage ? null : rewardDisplayName;
		
		HideReminderPanel();
		packOpeningCommand = PackOpeningCommand.Create(this, result, multiItemMessage, singleItemMessage);
		packOpeningCommand.OnComplete += OnStoreItemOpeningCommandComplete;
		packOpeningCommand.Run();
	}

	/// <summary>
	/// Shared completion handler for both opening commands. It unsubscribes, destroys the finished
	/// command and ends the purchase flow.
	/// </summary>
	private void OnStoreItemOpeningCommandComplete(BaseCommand command)
	{
		command.OnComplete -= OnStoreItemOpeningCommandComplete;
		command.Destroy();
		command = null;
		
		EndPurchaseFlow();
	}
	
	/// <summary>
	/// Restores the default nav bar with the same values as SetCurrenciesAndButtonStates plus the
	/// back handler. It also re-enables the panel buttons and shows the reminder on Bundles. Last,
	/// it clears waitForPurchaseCompletion so a waiting VipStatusChange can run.
	/// </summary>
	private void EndPurchaseFlow()
	{
		SwitchViewTo(currentCategory);
		navHandle.onBack = OnBackButton;
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
		navHandle.currencyDisplay = MenuNavCommand.AllCurrencyFlags;
		navHandle.enabledCurrencyButtons = MenuNavCommand.SoftAndPremium;
		
		if(!VIPLogic.IsVIP) 
			navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
			
		MenuNavCommand.Instance.UpdateHandle(navHandle);	
		
		EnablePanelButtons();
		
		ShowReminderPanel();
		
		waitForPurchaseCompletion = false;
	}
	
	private void SubscribeToUserUpdate()
	{
		UserLogic.OnVipUpdate += OnVipUpdate;
	}
	
	private void UnsubscribeFromUserUpdate()
	{
		UserLogic.OnVipUpdate -= OnVipUpdate;
	}
	
	/// <summary>
	/// The wait flag is set before the animation coroutine starts, so VipStatusChange holds until
	/// the current purchase ends. The handle is kept so the failure paths can stop the coroutine.
	/// </summary>
	private void OnVipUpdate(UserVipStatusResult oldStatus, UserVipStatusResult newStatus)
	{
		waitForPurchaseCompletion = true;
		vipStatusChangeRoutine = StartCoroutine(VipStatusChange(oldStatus, newStatus));
	}
	
	private void EnablePanelButtons()
	{
		storeVirtualGoodsPanel.ButtonsEnabled(true);
		storePacksPanel.ButtonsEnabled(true);
		storePlayerPackPanel.ButtonsEnabled(true);
	}
	
	private void DisablePanelButtons()
	{
		storeVirtualGoodsPanel.ButtonsEnabled(false);
		storePacksPanel.ButtonsEnabled(false);
		storePlayerPackPanel.ButtonsEnabled(false);
	}
	
	/// <summary>
	/// Applies the store's default nav state, and players without VIP also get the streak timer
	/// template. The parameter hides the field of the same name, so callers must assign the
	/// returned handle.
	/// </summary>
	private MenuNavCommand.NavHandle SetCurrenciesAndButtonStates(MenuNavCommand.NavHandle navHandle)
	{
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
		navHandle.currencyDisplay = MenuNavCommand.AllCurrencyFlags;
		navHandle.enabledCurrencyButtons = MenuNavCommand.SoftAndPremium;
		
		if(!VIPLogic.IsVIP) 
			navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
	
		return navHandle;
	}

	/// <summary>
	/// Suspends the child commands and hides the store panels; the non-null check on one panel
	/// stands for all of them having been created. The loading overlay is hidden rather than
	/// destroyed, so LoadVirtualGoodImages keeps waiting.
	/// </summary>
	protected override void OnSuspend()
	{
		SuspendChildCommands();
		
		if (storeVirtualGoodsPanel != null)
		{
			SetStorePanelsHidden(true);			
		}
		
        if (activityPanel != null)
        {
            activityPanel.Hide(true);
        }
	}
	
	/// <summary>
	/// Mirrors OnSuspend: resumes the child commands and shows the current category and the overlay
	/// again.
	/// </summary>
	protected override void OnResume()
	{
		ResumeChildCommands();
		
		if (storeVirtualGoodsPanel != null)
		{
			SwitchViewTo(currentCategory);
		}
		
        if (activityPanel != null)
        {
            activityPanel.Hide(false);
        }
	}
	
	/// <summary>
	/// The nav handle is removed before the base exit runs.
	/// </summary>
	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		
		base.OnExit();
	}
	
	/// <summary>
	/// Unsubscribes from VIP updates, destroys the reminder, cancels this owner's outstanding image
	/// callbacks and then destroys the panels.
	/// </summary>
	protected override void OnDestroy()
	{
		UnsubscribeFromUserUpdate();
		
		if(vipReminder != null)
		{
			vipReminder.Destroy();
		}
		
		ImageLoader.instance.Remove(this);

		DestroyPanels();
	}
	
	private void DeconfigurePlayerPackExpirationTimer()
	{
		if(storeNavPanel.playerPackExpirationTimer != null) 
		{
			storeNavPanel.playerPackExpirationTimer.OnTimerExpired -= OnPlayerPackExpirationTimerExpired;
		}
	}
}
