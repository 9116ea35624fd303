/*
 * Lists pack goods as entries in a scrolling grid, all feeding one shared click listener that
 * callers get from CreateClicklistener. Init rebuilds the list only for the Packs category; other
 * categories return before anything is deleted, so the previous entries stay.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class StorePacksPanel : BasePanel
{
    [Header("Prefabs")]
    public GameObject packPrefab;

    [Header("Scroll View")]
    public UIScrollView scrollView;

    public UIGrid grid;
    private ClickListener click = new ClickListener();
    private List<GameObject> allEntries = new List<GameObject>();

    public static StorePacksPanel Create()
    {
        return PanelHelper.Create<StorePacksPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public ClickListener CreateClicklistener()
    {
        return click;
    }

    public void Init(StoreCategory category, List<VirtualGoodResult> goods = null)
    {
        if (category != StoreCategory.Packs)
        {
            return;
        }
        DeleteEntries();
        CreateEntries(goods);
    }

    public void ButtonsEnabled(bool state)
    {
        foreach (var e in allEntries)
        {
            var entry = e.GetComponent<VirtualGoodEntry>();
            entry.SetBuyButtonState(state);
        }
    }

    private void DeleteEntries()
    {
        scrollView.ResetPosition();
        foreach (var e in allEntries)
            Destroy(e);
        allEntries.Clear();
        click.DetachAll();
        scrollView.ResetPosition();
    }

    private void CreateEntries(List<VirtualGoodResult> goods)
    {
        scrollView.ResetPosition();
        foreach (var vg in goods)
        {
            var entry = NGUITools.AddChild(grid.gameObject, packPrefab);
            var virtualGoodEntry = entry.GetComponent<VirtualGoodEntry>();
            // Names run Item_00000, Item_00001 and so on, using the entry count before this one is
            // added.
            entry.name = "Item_0000" + allEntries.Count;
            virtualGoodEntry.Init(vg, StoreCategory.Packs, null, null);
            // The listener returned by the entry replaces the field, and the entry's object is
            // then attached to it, so CreateClicklistener hands out the combined result.
            click = virtualGoodEntry.AppendClickListener(click);
            click.Attach(virtualGoodEntry.gameObject);
            allEntries.Add(entry);
        }
        scrollView.ResetPosition();
        StartCoroutine(OneTick(grid));
    }
}
