/*
 * Lists the pitcher energy packs in a wrapping scroll view, sorted by quantity from smallest to
 * largest, and centers on the smallest pack. Init must run before CreateClickListener, because
 * that method attaches only the cards already stored in allEnergyDefs.
 */
using System;
using Baseball.DAO.Results;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PitcherEnergyPurchasePanel : BasePanel {

    public GameObject pitcherEnergyPrefab;
    public UIWrapContent wrapContent;
    public UICenterOnChild centerChild;
    public UIButton closeButton;

    List<GameObject> allEnergyDefs = new List<GameObject>();

	public PitcherEnergyPurchasePanel()
	{
	}

    public static PitcherEnergyPurchasePanel Create() {
        PitcherEnergyPurchasePanel panel = PanelHelper.Create<PitcherEnergyPurchasePanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClickListener() {
        ClickListener c = new ClickListener();
        c.Attach(closeButton);

        foreach (GameObject defCard in allEnergyDefs) {
            c.Attach(defCard);
        }

        return c;

    }

    public void Init() {

        // Sorting a copy leaves the session's list in its original order. For example, quantities
        // 50, 10 and 25 become 10, 25 and 50.
        List<PitcherEnergyDefResult> defs = new List<PitcherEnergyDefResult>(ApplicationSession.Instance.pitchEnergyDefs);
        defs.Sort((PitcherEnergyDefResult x, PitcherEnergyDefResult y) => x.quantity.CompareTo(y.quantity));

        foreach (PitcherEnergyDefResult def in defs) {
            GameObject card = NGUITools.AddChild(wrapContent.gameObject, pitcherEnergyPrefab);
            PitcherEnergyPack pack = card.GetComponent<PitcherEnergyPack>();
            pack.Init(def);
            allEnergyDefs.Add(card);
        }

        StartCoroutine(CenterOnLowest());
    }

    IEnumerator CenterOnLowest() {
        // Centering waits one frame after the cards are added. It needs at least one pack, since
        // it reads the first card.
        yield return 1;
        centerChild.CenterOn(allEnergyDefs[0].transform);
    }
}
