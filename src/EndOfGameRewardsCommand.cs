/*
 * Runs the rewards part of the end of game inside one shell panel. Coin earnings always run, then
 * a win-streak step if league streaks exist, then league points if results are to be shown, and
 * neither league step runs in friendly games. Each step is a child command awaited in turn, and
 * all of them share the nav command's Next button, switched to the collect sound. Rewards are
 * applied to the user's data only after all visuals have finished.
 */
using UnityEngine;
using System.Collections;
using Baseball.DAO;
using System.Collections.Generic;

public class EndOfGameRewardsCommand : TypedBaseCommand<EndOfGameRewardsCommand>
{
	EndOfGameRewardsShellPanel shellPanel;
	EndOfGameNavCommand endOfGameNavCommand;
	MenuNavCommand.NavHandle navHandle;

	public EndOfGameRewardsCommand()
	{
	}

	public static EndOfGameRewardsCommand Create(BaseCommand parent, EndOfGameNavCommand navCommand)
	{
		var c = Create(parent);
		c.endOfGameNavCommand = navCommand;
		return c;
	}

	protected override IEnumerator RunInternal()
	{
		CreatePanel();
		endOfGameNavCommand.UseCollectSound(true);

		var earningsCommand = EndOfGameEarningsCommand.Create(this, endOfGameNavCommand, shellPanel);
		yield return StartCoroutine(earningsCommand.RunAndWait());
		earningsCommand.Destroy();

		// In a friendly game both league-related steps are skipped, even when the logic flags are
		// set.
		if (EndOfGameLogic.HasLeagueStreaks && !GameLogic.IsFriendlyGame)
		{
			ShowWinStreak();

			var streakCommand = WinStreakCommand.Create(this, endOfGameNavCommand);
			yield return StartCoroutine(streakCommand.RunAndWait());
			streakCommand.Destroy();
		}

		if (EndOfGameLogic.ShowLeagueResults && !GameLogic.IsFriendlyGame)
		{
			var leagueEarningsCommand = EndOfGameLeagueEarningsCommand.Create(this, endOfGameNavCommand, shellPanel);
			yield return StartCoroutine(leagueEarningsCommand.RunAndWait());
			leagueEarningsCommand.Destroy();
		}
		else
		{
			// The league step fades the shell itself, so this fade covers only the case where that
			// step does not run.
			yield return StartCoroutine(shellPanel.FadeOut());
		}

		RewardUser();
	}

	/// <summary>
	/// The streak step needs the streak timer visible, so a handle that hides everything except the
	/// timer is created the first time it is needed.
	/// </summary>
	void ShowWinStreak()
	{
		if (navHandle == null)
		{
			CreateHandle();
		}
	}

	void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
		navHandle.streakTimerState = MenuNavCommand.ObjectState.Visible;
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	void CreatePanel()
	{
		shellPanel = EndOfGameRewardsShellPanel.Create();
	}

	/// <summary>
	/// Applies the game rewards, then the game item container and the league item container, all
	/// from the session's game summary.
	/// </summary>
	void RewardUser()
	{
		UserLogic.HandleGameRewards(ApplicationSession.Instance.activeGameSession.gameSummary.rewards);
		UserLogic.HandleItemContainer(ApplicationSession.Instance.activeGameSession.gameSummary.gameRewardsItemContainer);
		UserLogic.HandleItemContainer(ApplicationSession.Instance.activeGameSession.gameSummary.leagueRewardsItemContainer);
	}

	protected override void OnExit()
	{
		DestroyHandle();
		base.OnExit();
	}

	protected override void OnDestroy()
	{
		if (shellPanel != null)
		{
			shellPanel.Destroy();
		}
	}

	/// <summary>
	/// The handle exists only if the streak step ran, which is why it is checked for null.
	/// </summary>
	void DestroyHandle()
	{
		if (navHandle != null)
		{
			MenuNavCommand.Instance.DestroyHandle(navHandle);
		}
	}
}
