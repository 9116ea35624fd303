/*
 * Lists purchasable premium-currency packages in a value-sorted grid and shows the player's
 * premium balance. Init keeps only the in-app purchase items whose store item, matched by sku, is
 * a premium currency package, and builds one entry for each. Every entry's purchase button is
 * attached to the same clickListener instance that CreateClickListener returns, so entries created
 * later still land on that listener. NotSignedIn and SignedIn toggle the platform sign-in section,
 * and Refresh asks every built entry to refresh itself.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class CreditPurchasePanel : BasePanel
{
	[Header("Prefabs")] 
	public GameObject creditPackagePrefab;
	
	[Header("Sections")]
	public GameObject platformSigninSection;
	
	[Header("Buttons")]
	public UIButton closeButton;
	public UIButton platformSignInButton;

	[Header("Labels")] 
	public UILabel creditsLabel;
	public UILabel notSignedInLabel;
	
	[Header("Grid")] 
	public UIGrid grid;

	/// <summary>
	/// One shared instance: the close and sign-in buttons and every package purchase button are
	/// attached to it.
	/// </summary>
	private ClickListener clickListener = new ClickListener();

    public static CreditPurchasePanel Create()
    {
        return PanelHelper.Create<CreditPurchasePanel>("CreditPurchasePanel", UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public ClickListener CreateClickListener()
    {
        clickListener.Attach(closeButton);
        clickListener.Attach(platformSignInButton);
        return clickListener;
    }
    
    /// <summary>
    /// Filled by CreateEntry so that Refresh can reach every package shown in the grid.
    /// </summary>
    private List<CreditPackageEntry> packages = new List<CreditPackageEntry>();
    
    public void Init(bool isInsufficient = false)
    {
	    // With no in-app items, Init returns before it sets even the balance label, and the grid
	    // stays empty.
	    if (ApplicationSession.Instance.inAppPurchaseItems.Count <= 0)
	    {
		    return;
	    }

	    creditsLabel.text = ApplicationSession.Instance.activeUser.balance.premium.ToString();

	    // The sort hook is set before any entry exists so that the Reposition call at the end
	    // orders the packages by value.
	    grid.onCustomSort = SortByValue;

	    foreach (var inAppPurchaseItem in ApplicationSession.Instance.inAppPurchaseItems)
	    {
		    // A per-iteration copy for the Find lambda to compare against.
		    var purchaseItem = inAppPurchaseItem;
		    var itemInfo = ApplicationSession.Instance.storeItems.Find(item => item.sku == purchaseItem.id);
		    // Items with no matching store entry, or whose store entry is another item type, get
		    // no grid entry.
		    if (itemInfo == null || itemInfo.itemType != ItemType.PremiumCurrencyPackage)
		    {
			    continue;
		    }

		    CreateEntry(PurchaseLogic.GetItemForId(inAppPurchaseItem.id));
	    }
	    
	    grid.Reposition();
    }

	public void Refresh()
	{
		foreach (var package in packages)
		{
			package.Refresh();
		}
	}

	public void NotSignedIn()
	{
		notSignedInLabel.text = PurchaseLogic.NotSignedInText();
		platformSigninSection.SetActive(true);
	}

	public void SignedIn()
	{
		platformSigninSection.SetActive(false);
	}

	private void CreateEntry(InAppPurchaseItem purchaseItem)
	{
		var obj = NGUITools.AddChild(grid.gameObject, creditPackagePrefab);
		var entry = obj.GetComponent<CreditPackageEntry>();
		entry.Init(purchaseItem);

		clickListener.Attach(entry.purchaseButton);
		packages.Add(entry);
	}

    private int SortByValue(Transform a, Transform b)
    {
		var first = a.GetComponent<CreditPackageEntry>();
		var second = b.GetComponent<CreditPackageEntry>();
    	// Ascending by Value. For example, 500 and 100 give 400, which is positive, so the 100
    	// package is placed first.
    	return first.Value - second.Value;
    }
}
