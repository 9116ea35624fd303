/*
 * Makes sure the Google Play product list has been fetched before the store is used, while a
 * cancellable activity panel is shown. If the session already holds in-app purchase items it exits
 * at once. Otherwise it branches on the manager's product list state, waits frame by frame for
 * platform initialization and checks sign-in. It then requests the list for every store item's SKU
 * and waits for the request to settle. The outcome is left in result, with errorMessage set on
 * failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using Baseball.DAO.Results;

public class GoogleVerifyProductListCommand : VerifyProductListCommand
{
	private ActivityPanel activityPanel;
	
	public GoogleVerifyProductListCommand()
	{
	}
	
	public static GoogleVerifyProductListCommand Create(BaseCommand parent)
	{
		return BaseCommand.Create<GoogleVerifyProductListCommand>(parent);
	}
	
	protected override void OnRun()
	{
		Log("---->>>>>> " + GooglePurchaseManager.instance.productListState);

		if (ApplicationSession.Instance.inAppPurchaseItems.Count > 0)
		{
			Log("---->>>>>> COUNT > 0");
			
			// This early exit, like a cancel, leaves result at its default, None, since no other
			// value is assigned on these paths.
			Exit();
			return;
		}

		CreateActivityPanel();
		
		switch (GooglePurchaseManager.instance.productListState)
		{
			case GooglePurchaseManager.ProductListState.Initial:
			// A previous failure is handled like a first attempt and goes through the
			// initialization check again.
			case GooglePurchaseManager.ProductListState.Failed:
				VerifyPlatformInitialized();
				break;
			
			case GooglePurchaseManager.ProductListState.Pending:
				// Pending also goes through VerifyPlatformProductList, which sends a new request
				// before waiting.
				VerifyPlatformProductList();
				break;
			
			case GooglePurchaseManager.ProductListState.Success:
				Success();
				break;
		}
		
	}
	
	void VerifyPlatformInitialized()
	{
		Log("VerifyPlatformInitialized");
		Log(GooglePurchaseManager.instance.IsInitialized().ToString());
		if (!GooglePurchaseManager.instance.IsInitialized())
		{
			StartCoroutine(WaitForPlatformInitialized());
		}
		else
		{
			VerifyPlatformProductList();
		}
	}
	
	IEnumerator WaitForPlatformInitialized()
	{
		Log("WaitForPlatformInitialized");
		while (!GooglePurchaseManager.instance.IsInitialized())
		{
			yield return null;
		}
		
		Log("INITIALIZED");
		
		VerifyPlatformProductList();
	}
	
	void VerifyPlatformProductList()
	{
		Log("VerifyPlatformProductList");
		
		Log("VERIFIED ");
		
		Log(PlayGameServices.isSignedIn().ToString());
		// The sign-in check is skipped in the Unity editor, so editor runs always reach the
		// product request.
		if (!Application.isEditor && !PlayGameServices.isSignedIn())
		{
			NotSignedIn();
			return;
		}
		
		GooglePurchaseManager.instance.RequestProductList(GetProductIdArray());

		StartCoroutine(WaitForPlatformProductList());
	}
	
	IEnumerator WaitForPlatformProductList()
	{
		Log("WaitForPlatformProductList");
		
		// Polls once per frame; only Failed and Success end the command after the wait.
		while (GooglePurchaseManager.instance.productListState == GooglePurchaseManager.ProductListState.Pending)
		{
			yield return null;
		}
		
		switch (GooglePurchaseManager.instance.productListState)
		{
			case GooglePurchaseManager.ProductListState.Failed: Fail(); break;
			case GooglePurchaseManager.ProductListState.Success: Success(); break;
		}
	}
	
	string[] GetProductIdArray()
	{
		List<string> productList = new List<string>();
		
		Log("PRODUCT ARRAY");
		
		// One SKU is added per store item in session order, duplicates included; with no store
		// items the array is empty.
		foreach (StoreItemResult item in ApplicationSession.Instance.storeItems)
		{
			Log("STORE ITEM " + item.sku);
			
			productList.Add(item.sku);
		}
		
		return productList.ToArray();
	}
	
	void Success()
	{
		this.result = Result.Success;
		Exit();
	}
	
	void Fail()
	{
		this.result = Result.Failed;
		this.errorMessage = GooglePurchaseManager.instance.productListError;
		Exit();
	}
	
	void NotSignedIn()
	{
		this.result = Result.NotSignedIn;
		Exit ();
	}
	
	void CreateActivityPanel()
	{
		activityPanel = ActivityPanel.Create();
		activityPanel.message	= "Getting product list...";
		activityPanel.AllowCancel = true;
		EventDelegate.Add(activityPanel.cancelButton.onClick, new EventDelegate.Callback(OnClickCancel));
		activityPanel.Load();
	}
	
	void DestroyActivityPanel()
	{
		if (activityPanel != null)
		{
			// The cancel button is checked on its own before its handler is removed, and the panel
			// field is cleared so a second call, such as OnDestroy after a cancel, does nothing.
			if (activityPanel.cancelButton != null)
			{
				EventDelegate.Remove(activityPanel.cancelButton.onClick, new EventDelegate.Callback(OnClickCancel));
			}
			
			activityPanel.Destroy();
			activityPanel = null;
		}
	}
	
	void OnClickCancel()
	{
		DestroyActivityPanel();
		Exit();
	}
	
	protected override void OnDestroy()
	{	
		DestroyActivityPanel();
	}
	
	void Log(string msg)
	{
	}
}
