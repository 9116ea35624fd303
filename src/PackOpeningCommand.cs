/*
 * Plays the pack-opening sequence for one item container. OnRun hides the nav buttons, shuffles
 * the display items and starts MainFlow. MainFlow builds the panel and then takes either the
 * single-container path or the pack-selection loop over sub-containers. It finishes by setting the
 * pack-opening FTE key to 2 if it was never set, then calls NotifyComplete.
 */
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;
using TORRIFEN.Extensions;

public class PackOpeningCommand : TypedBaseCommand<PackOpeningCommand>
{
	private PackOpeningPanel packOpeningPanel;

	private ItemContainerResult itemContainer;

	private ClickListener click;

	private MenuNavCommand.NavHandle navHandle;

	private bool showPackSelection;

	private bool showPremiumFTE;

	private string displayName;

	/// <summary>
	/// This overload always shows pack selection. It enables the premium pack FTE once story
	/// progress has reached step 1 of premiumPackFTE.
	/// </summary>
	public static PackOpeningCommand Create(BaseCommand parent, ItemContainerResult itemContainer)
	{
		PackOpeningCommand packOpeningCommand = Create(parent, itemContainer, showPackSelection: true);
		packOpeningCommand.showPremiumFTE = StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.premiumPackFTE, 1);
		return packOpeningCommand;
	}

	public static PackOpeningCommand Create(BaseCommand parent, ItemContainerResult itemContainer, bool showPackSelection, string displayName = null)
	{
		PackOpeningCommand packOpeningCommand = TypedBaseCommand<PackOpeningCommand>.Create(parent);
		packOpeningCommand.itemContainer = itemContainer;
		packOpeningCommand.showPackSelection = showPackSelection;
		packOpeningCommand.displayName = displayName;
		return packOpeningCommand;
	}

	protected override void OnRun()
	{
		CreateHandle();
		RandomizeItemContainers();
		StartCoroutine(MainFlow());
	}

	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	/// <summary>
	/// Only the display order changes, and null lists are skipped. The top-level list uses
	/// ListHelper.Shuffle and each sub-container uses FisherYatesShuffle. This runs before the
	/// panel's Init reads the container.
	/// </summary>
	private void RandomizeItemContainers()
	{
		if (itemContainer.displayItems != null)
		{
			ListHelper.Shuffle(itemContainer.displayItems);
		}
		if (itemContainer.subContainers == null)
		{
			return;
		}
		foreach (ItemSubContainerResult subContainer in itemContainer.subContainers)
		{
			if (subContainer.container.displayItems != null)
			{
				subContainer.container.displayItems.FisherYatesShuffle();
			}
		}
	}

	private IEnumerator MainFlow()
	{
		packOpeningPanel = PackOpeningPanel.Create(showPackSelection, displayName);
		packOpeningPanel.Init(itemContainer);
		if (!showPackSelection)
		{
			yield return StartCoroutine(ProcessSingleItemContainer());
		}
		else
		{
			yield return StartCoroutine(ProcessSubContainers());
		}
		// Written only when absent, so an existing value for this key is never overwritten.
		if (!StoryProgressHelper.HasKey(StoryProgressKeys.packOpeningFTE))
		{
			StoryProgressHelper.SetInt(StoryProgressKeys.packOpeningFTE, 2);
		}
		NotifyComplete();
	}

	private IEnumerator ProcessSingleItemContainer()
	{
		// The single path refuses containers that have sub-containers. It logs an error and
		// returns without showing rewards, and MainFlow still completes afterwards.
		if (itemContainer.subContainers != null && itemContainer.subContainers.Count > 0)
		{
			Debug.LogError((object)"Skipping pack selection but item container has subcontainers. This is wrong.");
			yield break;
		}
		yield return StartCoroutine(packOpeningPanel.DisplayRewards(itemContainer));
		yield return StartCoroutine(WaitForCollect());
		yield return StartCoroutine(packOpeningPanel.CollectRewards(itemContainer));
		yield return StartCoroutine(packOpeningPanel.FadeOutAndExit());
	}

	private IEnumerator ProcessSubContainers()
	{
		packOpeningPanel.InitPackSelector();
		// Each round starts the selection display without waiting for it, shows the FTE when
		// enabled, waits for a pack tap, opens that pack and collects it once the collect button
		// is pressed.
		while (packOpeningPanel.HavePacksToProcess)
		{
			StartCoroutine(packOpeningPanel.ShowPackSelection());
			if (showPremiumFTE)
			{
				yield return StartCoroutine(ShowPackFTE());
			}
			click = packOpeningPanel.CreateClickListener();
			yield return StartCoroutine(click);
			PackOpeningEntry selectedPack = click.Pop().GetComponent<PackOpeningEntry>();
			yield return StartCoroutine(packOpeningPanel.SelectPack(selectedPack));
			yield return StartCoroutine(WaitForCollect());
			yield return StartCoroutine(packOpeningPanel.CollectRewards(selectedPack.ItemContainer));
		}
		yield return StartCoroutine(packOpeningPanel.FadeOutAndExit());
	}

	/// <summary>
	/// A fresh listener is attached only to the collect button, so other taps do not end the wait.
	/// </summary>
	private IEnumerator WaitForCollect()
	{
		ClickListener click = new ClickListener();
		click.Attach(packOpeningPanel.collectButton);
		yield return StartCoroutine(click);
	}

	private IEnumerator ShowPackFTE()
	{
		PremiumPackFTEPanel packFTEPanel = PremiumPackFTEPanel.Create();
		yield return StartCoroutine(packFTEPanel.ShowPackFTE());
		packFTEPanel.Destroy();
		DailyLoginLogic.RecordPremiumPackFTE();
	}

	/// <summary>
	/// Exit reuses the OnDestroy cleanup, so the panel and nav handle are released on exit. The
	/// null checks keep later teardown from failing when a field was never set.
	/// </summary>
	protected override void OnExit()
	{
		OnDestroy();
		base.OnExit();
	}

	protected override void OnDestroy()
	{
		if (packOpeningPanel != null)
		{
			packOpeningPanel.Destroy();
		}
		if (navHandle != null)
		{
			MenuNavCommand.Instance.DestroyHandle(navHandle);
		}
	}
}
