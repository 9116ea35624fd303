/*
 * Shows positional player packs as entries in a scrolling grid ordered by currency and rank, with
 * clicks from every entry gathered on one listener. Init always clears existing entries, then
 * rebuilds only for the Players category with a non-null list; OnDestroy clears them too.
 * Purchases are reflected afterwards by matching each entry's pack sku.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;
using UnityEngine;

public class StorePlayerPackPanel : BasePanel
{
    public GameObject itemEntryPrefab;
    [Header("ScrollViewsAndGrids")]
    public UIScrollView scrollView;
    public UIGrid entryGridPlayerPacks;
    public UICenterOnChild centerChildPlayerPacks;

    private ClickListener clickListener = new ClickListener();
    private List<GameObject> allEntries = new List<GameObject>();

    public ClickListener CreateClicklistener()
    {
        return clickListener;
    }

    public static StorePlayerPackPanel Create()
    {
        var panel = PanelHelper.Create<StorePlayerPackPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public void Init(StoreCategory category, List<PositionalPlayerPackDefResult> playerPacks = null)
    {
        DeleteItems();

        // Deleting first means a non-player category or a null list still leaves the grid empty.
        if (IsNotPlayerPackCategory(category) || playerPacks == null)
        {
            return;
        }
        SetScrollView();
        CreatePlayerPackEntries(playerPacks);
    }

    public void ButtonsEnabled(bool state)
    {
        foreach (var e in allEntries)
        {
            var entry = e.GetComponent<PlayerPackEntry>();
            entry.SetButtonsState(state);
        }
    }

    public void StampPurchasedPlayerPacksAsSoldOut(List<string> purchasedSkus)
    {
        foreach (var e in allEntries)
        {
            var entry = e.GetComponent<PlayerPackEntry>();
            // Entries whose sku is absent from the list are left as they are, not reset.
            if (purchasedSkus.Contains(entry.playerPack.sku))
            {
                entry.SetSoldOut();
            }
        }
    }

    private bool IsNotPlayerPackCategory(StoreCategory category)
    {
        return category != StoreCategory.Players;
    }

    private void CreatePlayerPackEntries(List<PositionalPlayerPackDefResult> playerPacks)
    {
        var entryListForSorting = new List<PlayerPackEntry>();

        foreach (var playerPack in playerPacks)
        {
            var entry = NGUITools.AddChild(entryGridPlayerPacks.gameObject, itemEntryPrefab);
            allEntries.Add(entry);
            var playerPackEntry = entry.GetComponent<PlayerPackEntry>();
            entryListForSorting.Add(playerPackEntry);
            playerPackEntry.Init(playerPack);
            // The entry's returned listener replaces the shared one before the entry's object is
            // attached, so later entries build on it.
            clickListener = playerPackEntry.AppendClickListener(clickListener);
            clickListener.Attach(playerPackEntry.gameObject);
        }
        SortPlayerPackEntriesOnGrid(entryListForSorting);
    }

    private void SortPlayerPackEntriesOnGrid(List<PlayerPackEntry> playerPackEntriesToSort)
    {
        // Highest currency first, then ascending rank; for example packs with currency 2 rank 1,
        // currency 2 rank 3 and currency 1 rank 1 become Item_10, Item_11 and Item_12.
        var sortedEntries = playerPackEntriesToSort.OrderByDescending(o => o.playerPack.currency).ThenBy(o => o.playerPack.rank);
        // Starting at 10 keeps names two digits long for up to 90 entries, so the grid's
        // alphabetic sort matches this order.
        var i = 10;
        foreach (var entry in sortedEntries)
        {
            entry.gameObject.name = "Item_" + i;
            i++;
        }
        entryGridPlayerPacks.sorting = UIGrid.Sorting.Alphabetic;
        StartCoroutine(OneTick(entryGridPlayerPacks));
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

    private void SetScrollView()
    {
        scrollView.ResetPosition();
    }

    private void OnDestroy()
    {
        DeleteItems();
    }
}
