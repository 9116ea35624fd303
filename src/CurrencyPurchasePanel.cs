/*
 * Fills a grid with one purchase entry per premium currency definition and passes their purchase
 * buttons to a click listener. Init must run before CreateClicklistener, because the listener only
 * attaches to packs already stored in allPacks.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class CurrencyPurchasePanel : BasePanel
{
	public GameObject currencyPackPrefab;

	public UIGrid packGrid;

	public bool showBackButton;

	public List<GameObject> allPacks = new List<GameObject>();

	public static CurrencyPurchasePanel Create(bool showBackButton)
	{
		var panel = PanelHelper.Create<CurrencyPurchasePanel>(UIRoot.Scaling.ConstrainedOnMobiles);
		panel.showBackButton = showBackButton;
		return panel;
	}

	public ClickListener CreateClicklistener()
	{
		var listener = new ClickListener();
		foreach (var pack in allPacks)
		{
			var entry = pack.GetComponent<CurrencyBundleEntry>();
			// Packs without a CurrencyBundleEntry are skipped rather than failing.
			if (entry != null)
			{
				listener.Attach(entry.purchaseButton);
			}
		}
        
        
        return listener;
	}

	public void Init()
	{
		// Names start at Pack10 so the first ninety stay two digits and their string order matches
		// creation order: Pack10 sorts before Pack11, whereas Pack9 would sort after Pack10.
		var i = 10;
		foreach (var def in ApplicationSession.Instance.currencyDefs)
		{
			if (def.currency != CurrencyType.Premium)
			{
				continue;
			}

			var go = NGUITools.AddChild(packGrid.gameObject, currencyPackPrefab);
			go.name = "Pack" + i;

			var entry = go.GetComponent<CurrencyBundleEntry>();
			entry.Init(def);

			allPacks.Add(go);
			++i;
		}
    }
}
