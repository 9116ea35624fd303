/*
 * Plays the level-up sequence after a game. It logs the new team level and grants the level-up
 * item container before any panel is shown. It then steps through the intro, an optional
 * new-feature reveal, the reward headers and collection, and pack opening, each waiting for
 * animations or a click. At level 3, a user whose account is not bound goes through the
 * account-binding flow before completion is reported. The nav bar is hidden throughout, and its
 * handle is removed on exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO;
using Baseball.DAO.Results;

public class EndOfGameLevelUpCommand : TypedBaseCommand<EndOfGameLevelUpCommand>
{
	EndOfGameLevelUpPanel levelPanel;
	MenuNavCommand.NavHandle navHandle;

	const int BenchSlotUnlockLevel = 6;
	const int PitcherSlotUnlockLevel = 10;
    const int ActiveBatter1Unlock = 8;
    const int ActiveBatter2Unlock = 20;
    

	public EndOfGameLevelUpCommand()
	{
	}

	protected override void OnRun()
	{
		CreateHandle();
		StartCoroutine(MainFlow());
	}

	IEnumerator MainFlow()
	{
		var newTeamLevel = ApplicationSession.Instance.activeGameSession.gameSummary.team.level;

		// The level-5 analytics event fires only when the new level is exactly 5.
		if (newTeamLevel == 5)
		{
			AdjustLogic.TrackEvent(AdjustEventId.Level5);
		}

		EventLogic.LogReachedLevel(newTeamLevel);

        var itemContainer = ApplicationSession.Instance.activeGameSession.gameSummary.levelUpRewardsItemContainer;

		//Reward the user for leveling up first
		UserLogic.HandleItemContainer(itemContainer);

		//Create and show the main panel
		levelPanel = EndOfGameLevelUpPanel.Create();
		levelPanel.Init();

		yield return StartCoroutine(levelPanel.InitialSequence());
		
		// The feature reveal waits for one click on the panel between its start and completion
		// animations.
		if (NewFeatureUnlocked())
		{
			yield return StartCoroutine(levelPanel.NewFeatureStart());

			var click = levelPanel.CreateClicklistener();
			yield return StartCoroutine(click);
			yield return StartCoroutine(levelPanel.NewFeatureComplete());
		}

		//Start showing the rewards
		yield return StartCoroutine(levelPanel.RewardsStart());
		yield return StartCoroutine(levelPanel.ShowHeaders());

		var clickRewards = levelPanel.CreateClicklistener();
		yield return StartCoroutine(clickRewards);
		yield return StartCoroutine(levelPanel.RewardsCollect());
		yield return StartCoroutine(OpenPacks(itemContainer));

        // Binding is offered only at exactly level 3. In that case completion is reported from the
        // bind command's callback rather than here.
        if (newTeamLevel == 3 && !UserLogic.IsAccountBound)
		{
			levelPanel.Hide(true);
			var bindAccountCommand = TypedBaseCommand<BindAccountCommand>.Create(this);

			bindAccountCommand.OnComplete += (BaseCommand a) => {
													NotifyComplete();
												};
			bindAccountCommand.Run();
		}
		else
		{
			NotifyComplete();
		}
	}

	protected override void OnDestroy()
	{
		if (levelPanel != null)
		{
			levelPanel.Destroy();
		}
	}

	/// <summary>
	/// Looks up the unlock list keyed by the level as a string, for example "7" for level 7, and
	/// returns true if any entry is a feature unlock. A missing key, or a list with only other
	/// unlock types, gives false.
	/// </summary>
	bool NewFeatureUnlocked()
	{
		var newTeamLevel = ApplicationSession.Instance.activeGameSession.gameSummary.team.level;
		var unlocks = ApplicationSession.Instance.settings.levelUpUnlocks;

		List<LevelUpUnlockResult> resultList = null;
		unlocks.TryGetValue(newTeamLevel.ToString(), out resultList);

		if (resultList != null)
		{
			foreach (var item in resultList)
			{
				if (item.unlockType == LevelUpUnlockType.Feature)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	IEnumerator OpenPacks(ItemContainerResult itemContainer)
	{
		// With no sub-containers there are no packs to open, and the panel stays visible.
		if (itemContainer.subContainers == null || itemContainer.subContainers.Count == 0)
		{
			yield break;
		}
		
		// The panel is hidden and a backdrop is created before the pack-opening command takes over
		// the screen.
		levelPanel.Hide(true);
		ApplicationCommand.Instance.CreateBackdropPanel();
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
