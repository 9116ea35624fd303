/*
 * Shows the daily login reward panel for this month with today's reward highlighted, and plays its
 * reveal animations. It waits for the collect button, letting the player switch info views in the
 * meantime. It then claims the reward on the server, applies the returned balance and items, hides
 * the panel, and opens the pack-opening flow when today's reward is a pack.
 */
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

public class DailyLoginCommand : TypedBaseCommand<DailyLoginCommand>
{
	private DailyLoginPanel dailyLoginPanel;
	private ClaimDailyLoginBonusResult claimedLoginRewards;

	protected override IEnumerator RunInternal()
	{
		CreateDailyLoginRewardsPanel();
		yield return StartCoroutine(MainFlow());
	}
	
	private void CreateDailyLoginRewardsPanel()
	{
		dailyLoginPanel = DailyLoginPanel.Create();
		dailyLoginPanel.Init(DailyLoginLogic.DailyLoginRewardsThisMonth, DailyLoginLogic.TodaysLoginReward);
	}

	private IEnumerator MainFlow()
	{
		yield return StartCoroutine(dailyLoginPanel.RevealPanel());
		yield return StartCoroutine(dailyLoginPanel.RevealRewards());

		yield return StartCoroutine(dailyLoginPanel.SetCurrentInfoView(DailyLoginPanel.InfoView.TodaysRewards));
		yield return StartCoroutine(dailyLoginPanel.PlayShowCollectButtonAnimation());

		// Blocks the flow until the collect button is clicked; the view buttons do not end the
		// wait.
		yield return StartCoroutine(ListenForClick());

		yield return StartCoroutine(dailyLoginPanel.PlayRewardCollectAnimation());
		yield return StartCoroutine(dailyLoginPanel.PlayHideCollectButtonAnimation());

		yield return StartCoroutine(ClaimDailyLoginRewards());

		UpdateAccountInventory(claimedLoginRewards);

		yield return StartCoroutine(dailyLoginPanel.HidePanel());

		// The check uses today's configured reward type, not the claim result, and skips the
		// reveal when the claim returned nothing.
		if (claimedLoginRewards != null && DailyLoginLogic.TodaysLoginReward.itemType == ItemType.Pack)
		{
			yield return StartCoroutine(ShowPackReveals(claimedLoginRewards.itemContainer));
		}
	}

	private IEnumerator ListenForClick()
	{
		ClickListener click = dailyLoginPanel.CreateClickListener();

		while (true)
		{
			yield return StartCoroutine(click);

			var clickTarget = click.Pop();

			if (clickTarget == dailyLoginPanel.viewTodaysRewardsButton.gameObject)
			{
				// Not awaited, so clicks keep being read while the view animation plays.
				StartCoroutine(dailyLoginPanel.SetCurrentInfoView(DailyLoginPanel.InfoView.TodaysRewards));
			}
			else if (clickTarget == dailyLoginPanel.viewDailyLoginRewardSystemInfoButton.gameObject)
			{
				StartCoroutine(dailyLoginPanel.SetCurrentInfoView(DailyLoginPanel.InfoView.DailyLoginRewardSystem));
			}
			else if (clickTarget == dailyLoginPanel.collectRewardButton.gameObject)
			{
				yield break;
			}
		}
	}

	private IEnumerator ClaimDailyLoginRewards()
	{
		ClaimDailyLoginBonusRequest claimLoginRewardsRequest = new ClaimDailyLoginBonusRequest();
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, claimLoginRewardsRequest, "Claiming Login Rewards");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		// On failure the command exits and claimedLoginRewards stays null. MainFlow then reaches
		// UpdateAccountInventory, which logs and returns, and the pack reveal is skipped by the
		// null check.
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			Exit();
			yield break;
		}

		EventLogic.LogDailyRewardsSeen();

		claimedLoginRewards = claimLoginRewardsRequest.response.result;

		string nextEligibleRewardTime = claimLoginRewardsRequest.response.result.nextEligible;
		// The next-eligible time is updated only when the server sent a non-empty value.
		if (!string.IsNullOrEmpty(nextEligibleRewardTime))
		{
			DailyLoginLogic.UpdateNextEligibleLoginRewardTime(nextEligibleRewardTime);
		}
	}

	private void UpdateAccountInventory(ClaimDailyLoginBonusResult claimedLoginRewards)
	{
		if (claimedLoginRewards == null)
		{
			Debug.LogError("trying to claim login rewards but rewards result is null");
			return;
		}

		UserLogic.BalanceUpdate(claimedLoginRewards.balance);
		UserLogic.HandleItemContainer(claimedLoginRewards.itemContainer);
	}

	private IEnumerator ShowPackReveals(ItemContainerResult itemContainer)
	{
		var packOpeningCommand = PackOpeningCommand.Create(this, itemContainer);
		yield return StartCoroutine(packOpeningCommand.RunAndWait());
		packOpeningCommand.Destroy();
	}

	protected override void OnDestroy()
	{
		if (dailyLoginPanel != null)
		{
			dailyLoginPanel.Destroy();
		}
	}
}
