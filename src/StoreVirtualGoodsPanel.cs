/*
 * Builds the bundle section of the store: for each bundle definition in the session, an entry is
 * made only when a matching store item, purchase item and virtual good all exist. Entries share
 * one click listener and can be removed one by one. The grid is laid out left-aligned for more
 * than four entries and centered otherwise.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class StoreVirtualGoodsPanel : BasePanel
{
    public GameObject itemEntryPrefab;
    [Header("ScrollViewsAndGrids")]
    public UIScrollView scrollView;
    public UIGrid grid;

    private ClickListener clickListener = new ClickListener();
    private List<GameObject> allEntries = new List<GameObject>();

    public ClickListener CreateClicklistener()
    {
        return clickListener;
    }

    public static StoreVirtualGoodsPanel Create()
    {
        var panel = PanelHelper.Create<StoreVirtualGoodsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public void Init(StoreCategory category, List<VirtualGoodResult> goods = null)
    {
        DeleteItems();

        // Existing entries are deleted before this check, so other categories leave the grid
        // empty.
        if (category != StoreCategory.Bundles)
        {
            return;
        }
        CreateBundleEntries(goods);
        StartCoroutine(OneTick(grid));
    }

    public void ButtonsEnabled(bool state)
    {
        foreach (var e in allEntries)
        {
            var entry = e.GetComponent<VirtualGoodEntry>();
            entry.SetBuyButtonState(state);
        }
    }

    public void RemoveItemFromList(VirtualGoodEntry itemEntry)
    {
        // Matches by the VirtualGoodEntry component, and an entry not in the list is ignored; the
        // same GameObject is detached from the listener and destroyed.
        var entry = allEntries.Find(go => go.GetComponent<VirtualGoodEntry>() == itemEntry);

        if (entry != null)
        {
            allEntries.Remove(entry);
            clickListener.Detach(itemEntry.gameObject);
            Destroy(entry);
        }
    }

    private void CreateBundleEntries(List<VirtualGoodResult> goods)
    {
        // Without a product list no entries are made, and the layout below is skipped too.
        if (!PurchaseLogic.IsProductListPresent) return;

        foreach (var bundleDef in ApplicationSession.Instance.bundleDefs)
        {
            // The chain goes from bundle sku to store item by itemSku, from store item sku to
            // purchase item id, and from bundle sku to the good; a miss at any link skips the
            // bundle.
            var storeItem = ApplicationSession.Instance.storeItems.Find(item => item.itemSku == bundleDef.sku);
            if (storeItem == null) continue;

            var purchaseItem = ApplicationSession.Instance.inAppPurchaseItems.Find(pi => pi.id == storeItem.sku);
            if (purchaseItem == null) continue;

            var vg = goods.Find(good => good.sku == bundleDef.sku);
            if (vg != null)
            {
                CreateBundle(vg,StoreCategory.Bundles, purchaseItem, bundleDef, storeItem.vipPoints);
            }
        }

        //if we have more than 4 items, we can't do the centering on what is current on screen, so we need to check that
        if (allEntries.Count > 4)
        {
            // With a left pivot the row starts at a fixed left edge and the scroll view is reset;
            // four or fewer entries are centered instead, with no reset.
            grid.transform.localPosition = new Vector3(-480, 137, 0);
            grid.pivot = UIWidget.Pivot.Left;
            scrollView.ResetPosition();
        }
        else
        {
            grid.transform.localPosition = new Vector3(0, 137, 0);
            grid.pivot = UIWidget.Pivot.Center;
        }
    }

    private void CreateBundle(VirtualGoodResult vg, StoreCategory category, InAppPurchaseItem purchaseItem, BundleDefResult bundleDef, int vipPoints)
    {
        var entry = NGUITools.AddChild(grid.gameObject, itemEntryPrefab);
        var virtualGoodEntry = entry.GetComponent<VirtualGoodEntry>();
        entry.name = "Item_" + purchaseItem.id;
        virtualGoodEntry.isUniqueBundle = bundleDef.bundleType == BundleType.Unique;
        virtualGoodEntry.Init(vg, category, vipPoints, bundleDef, purchaseItem);
        clickListener = virtualGoodEntry.AppendClickListener(clickListener);
        clickListener.Attach(virtualGoodEntry.gameObject);
        allEntries.Add(entry);
    }

    private void DeleteItems()
    {
        foreach (var e in allEntries)
        {
            Destroy(e);
        }
        allEntries.Clear();
        clickListener.DetachAll();
    }
}
