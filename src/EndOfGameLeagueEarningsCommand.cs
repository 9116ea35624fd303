/*
 * Shows league points on the shared shell panel in the same way as the game-earnings step. The
 * shell hides game earnings, starts at the points held before this game's rewards, and counts up
 * to the new league total while a league earnings panel, placed at the shell's points locator,
 * animates. When Next is pressed, the final total is set directly and the shell fades out while
 * the earnings panel closes down. The command then exits.
 */
using UnityEngine;
using System.Collections;

public class EndOfGameLeagueEarningsCommand : TypedBaseCommand<EndOfGameLeagueEarningsCommand>
{
	EndOfGameRewardsShellPanel shellPanel;
	EndOfGameLeagueEarningsPanel earningsPanel;
	EndOfGameNavCommand navCommand;

	public EndOfGameLeagueEarningsCommand()
	{
	}

	public static EndOfGameLeagueEarningsCommand Create(BaseCommand parent, EndOfGameNavCommand navCommand, EndOfGameRewardsShellPanel shellPanel)
	{
		var c = Create(parent);
		c.shellPanel = shellPanel;
		c.navCommand = navCommand;
		return c;
	}

	protected override void OnRun()
	{
		CreatePanel();
		StartCoroutine(Earnings());
	}
	
	IEnumerator Earnings()
	{
		StartCoroutine(ShowVisuals());
		yield return StartCoroutine(navCommand.WaitForNext());
		StartCoroutine(CollectRewards());
	}
	
	IEnumerator ShowVisuals()
	{
		shellPanel.HideGameEarnings();

		// For example, going from 120 points before rewards to 150 after, the shell shows 120 and
		// then visualizes the rise to 150.
		shellPanel.SetPoints(GameRewardLogic.LeagueMemberPointsPriorToRewards);		
		shellPanel.ShowLeagueEarnings();
		yield return StartCoroutine(earningsPanel.ShowEarnings());
		yield return StartCoroutine(shellPanel.VisualizeLeaguePoints(GameRewardLogic.LeagueMemberPoints));
	}
	
	void CreatePanel()
	{
		earningsPanel = EndOfGameLeagueEarningsPanel.Create();
		earningsPanel.Init(shellPanel.pointsLocator);
	}
	
	IEnumerator CollectRewards()
	{
		shellPanel.SetPoints(GameRewardLogic.LeagueMemberPoints);
		// The fade is not awaited, so it runs alongside the close-down, and only the close-down
		// has to finish before Exit.
		StartCoroutine(shellPanel.FadeOut());
		yield return StartCoroutine(earningsPanel.CloseDown());
		Exit();
	}
	
	protected override void OnDestroy()
	{
		if (earningsPanel != null)
		{
			earningsPanel.Destroy();
		}
	}
}
