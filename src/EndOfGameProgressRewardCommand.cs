/*
 * Shows the progress reward after a game when the summary carries a leaderboard rewards container.
 * The items are granted first, then a plaque panel waits for a click and closes. After that, a
 * progress visualization runs over a backdrop and any packs in the container are opened.
 * Completion is reported with NotifyComplete, including straight away when no reward was earned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO;
using Baseball.DAO.Results;

public class EndOfGameProgressRewardCommand : TypedBaseCommand<EndOfGameProgressRewardCommand>
{
	EndOfGameProgressRewardPanel progressPanel;
	MenuNavCommand.NavHandle navHandle;
	
	public EndOfGameProgressRewardCommand()
	{
	}
	
	protected override void OnRun()
	{
		CreateHandle();
		StartCoroutine(MainFlow());
	}
	
	IEnumerator MainFlow()
	{
		// Without a leaderboard rewards container, nothing is granted or shown and completion is
		// reported at once.
		if (!UserEarnedProgressReward())
		{
			NotifyComplete();
			yield break;
		}

		var itemContainer = ApplicationSession.Instance.activeGameSession.gameSummary.leaderboardRewardsItemContainer;
		
		//Reward the user
		UserLogic.HandleItemContainer(itemContainer);
		
		//Create and show the main panel
		progressPanel = EndOfGameProgressRewardPanel.Create();
		progressPanel.Init();

		var click = progressPanel.CreateClicklistener();
		yield return StartCoroutine(click);
		yield return StartCoroutine(progressPanel.ClosePlaque());
		progressPanel.Destroy();
		
		//Visualize some progress
		ApplicationCommand.Instance.CreateBackdropPanel();
		var progressCommand = ProgressCommand.Create(this, true);
		yield return StartCoroutine(progressCommand.RunAndWait());
		progressCommand.Destroy();
		yield return StartCoroutine(OpenPacks(itemContainer));
		NotifyComplete();
	}
	
	protected override void OnDestroy()
	{
		if (progressPanel != null)
		{
			progressPanel.Destroy();
		}
	}
	
	/// <summary>
	/// A reward counts as earned whenever the summary has a leaderboard container, even one with no
	/// sub-containers; in that case OpenPacks skips opening.
	/// </summary>
	bool UserEarnedProgressReward()
	{
		return (ApplicationSession.Instance.activeGameSession.gameSummary.leaderboardRewardsItemContainer != null);
	}
	
	IEnumerator OpenPacks(ItemContainerResult itemContainer)
	{		
		if (itemContainer.subContainers == null || itemContainer.subContainers.Count == 0)
		{
			yield break;
		}
		
		var packOpeningCommand = PackOpeningCommand.Create(this, itemContainer, true);
		yield return StartCoroutine(packOpeningCommand.RunAndWait());
		packOpeningCommand.Destroy();
	}
	
	void CreateHandle()
	{
		navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		base.OnExit();
	}
}
