/*
 * Shows the coins earned in a game on the shared rewards shell panel. The shell starts at the
 * game's earning total while an earnings panel, placed at the shell's coin locator, animates in,
 * and then the shell animates toward the user's basic balance. The user can press Next at any
 * point, after which the balance is set directly, the earnings panel closes and the command exits.
 */
using UnityEngine;
using System.Collections;

public class EndOfGameEarningsCommand : TypedBaseCommand<EndOfGameEarningsCommand>
{
	EndOfGameRewardsShellPanel shellPanel;
	EndOfGameEarningsPanel earningsPanel;
	EndOfGameNavCommand navCommand;

	public EndOfGameEarningsCommand()
	{
	}

	public static EndOfGameEarningsCommand Create(BaseCommand parent, EndOfGameNavCommand navCommand, EndOfGameRewardsShellPanel shellPanel)
	{
		var c = Create(parent);
		c.navCommand = navCommand;
		c.shellPanel = shellPanel;
		return c;
	}

	protected override void OnRun()
	{
		CreatePanel();
		StartCoroutine(Earnings());
	}

	IEnumerator Earnings()
	{
		// Visuals are started without waiting, so Next can be pressed before the animation
		// finishes.
		StartCoroutine(ShowVisuals());
		yield return StartCoroutine(navCommand.WaitForNext());
		StartCoroutine(CollectRewards());
	}

	IEnumerator ShowVisuals()
	{
		shellPanel.SetCoins(GameRewardLogic.GameEarningTotal);
		yield return StartCoroutine(earningsPanel.ShowEarnings());
		yield return StartCoroutine(shellPanel.VisualizeEarning(ApplicationSession.Instance.activeUser.balance.basic));
	}

	void CreatePanel()
	{
		earningsPanel = EndOfGameEarningsPanel.Create();
		earningsPanel.Init(shellPanel.coinLocator);
	}

	IEnumerator CollectRewards()
	{
		// Setting the final balance here makes sure the shell shows it even if Next came before
		// the count-up finished.
		shellPanel.SetCoins(ApplicationSession.Instance.activeUser.balance.basic);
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
