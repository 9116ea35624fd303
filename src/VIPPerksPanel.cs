/*
 * Shows the VIP reward items in fixed slots and animates the panel through enter, card reveal and
 * collect-button stages. Init builds one item entry per slot from VIPLogic.VIPRewards. ShowPerks
 * then plays three tween groups in order, waiting for each to finish. CollectPerks plays the
 * button-hide group and then the exit group.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;

public class VIPPerksPanel : BasePanel
{
	// Prefabs
	[Header("Prefabs")]
	public GameObject entryPrefab;

	// Buttons
	[Header("Buttons")]
	public UIButton collectButton;

	// Table
	[Header("Table")]
	public UITable table;

	// Grid
	[Header("Grid")]
	public UIGrid grid;

	// Locators
	[Header("Locators")]
	public List<GameObject> itemLocators;

	// Tweens
	[Header("Tweens")]
	public UIPlayTween playTween;
	/// <summary>
	/// Each stage selects its tweens on playTween by these group ids, so they must match the groups
	/// set on the tween components.
	/// </summary>
	public int collectButtonShowTweenGroup = 6;
	public int collectButtonHideTweenGroup = 7;
	public int panelEnterTweenGroup = 71;
	public int cardRevealTweenGroup = 91;
	public int panelExitTweenGroup = 72;

	public static VIPPerksPanel Create()
	{
		return PanelHelper.Create<VIPPerksPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener listener = new ClickListener();

		listener.Attach(collectButton);

		return listener;
	}

	//= Init ===========================================================================================================
	public void Init()
	{
		// Must run before ShowPerks so that the cards already hold their items when the reveal
		// tweens play.
		CreateEntries();
	}

	//= Perk Showing ===================================================================================================
	public IEnumerator ShowPerks()
	{
		yield return StartCoroutine(ShowPanel());
		yield return StartCoroutine(RevealPerks());
		yield return StartCoroutine(ShowCollect());
	}

	//= Perk Collect ===================================================================================================
	public IEnumerator CollectPerks()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, collectButtonHideTweenGroup, AnimationOrTween.Direction.Forward));
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, panelExitTweenGroup, AnimationOrTween.Direction.Forward));
	}

	//= Show/Hide ======================================================================================================
	private IEnumerator ShowPanel()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, panelEnterTweenGroup, AnimationOrTween.Direction.Forward));


	}

	private IEnumerator RevealPerks()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, cardRevealTweenGroup, AnimationOrTween.Direction.Forward));
	}

	private IEnumerator ShowCollect()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, collectButtonShowTweenGroup, AnimationOrTween.Direction.Forward));
	}

	//= Perk Entry =====================================================================================================
	private void CreateEntries()
	{
		List<Baseball.DAO.Results.ItemResult> rewards = VIPLogic.VIPRewards;

		// Slots are driven by itemLocators: with 5 locators and 3 rewards, slots 0 to 2 get
		// entries and slots 3 and 4 are hidden, while rewards beyond the locator count are never
		// shown.
		for (int i = 0; i < itemLocators.Count; i++)
		{
			if (i >= rewards.Count)
			{
				itemLocators[i].SetActive(false);
				continue;
			}
			
			// The entry prefab is added as a child of the slot's locator, so each entry lands
			// where its locator sits.
			GameObject entryObject = NGUITools.AddChild(itemLocators[i], entryPrefab);
            ItemEntry entry = entryObject.GetComponent<ItemEntry>();

			entry.InitWithoutTooltip(rewards[i]);
		}

		// Started only once every entry is in place, and it is given the table rather than the
		// grid.
		StartCoroutine(OneTick(table));		
	}
}
