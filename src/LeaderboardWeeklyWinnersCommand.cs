/*
 * Plays the end-of-week leaderboard sequence for up to two collected reward events, then grants
 * and opens what was won. Init must be called before the command runs, because MainFlow reads the
 * two rewards, the collect results and the week start that Init stores. The winners panel shows
 * the first event's top finishers and, when a second event exists, switches to its statistic; each
 * stage waits for a click. If either event lists rewards, ShowRewards plays the collect sequence
 * and CollectPacks applies balances and opens the merged packs before NotifyComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Baseball.DAO.Results;
using P31.RestKit;

public class LeaderboardWeeklyWinnersCommand : TypedBaseCommand<LeaderboardWeeklyWinnersCommand>
{
    LeaderboardWeeklyWinnersPanel winnersPanel;
    LeaderboardWeeklyRewardsPanel rewardsPanel;
    LeaderboardEventUncollectedRewardResult firstRewardResult;
    LeaderboardEventUncollectedRewardResult secondRewardResult;
    /// <summary>
    /// One collect result per successful collection; null entries are skipped when packs are
    /// gathered.
    /// </summary>
    List<CollectLeaderboardEventRewardResult> rewards;
    DateTime leaderboardWeekStartTime;

    ClickListener click;

    public LeaderboardWeeklyWinnersCommand()
    {
    }

    public void Init(LeaderboardEventUncollectedRewardResult firstReward,
        LeaderboardEventUncollectedRewardResult secondReward,
        List<CollectLeaderboardEventRewardResult> rewardResults,
        DateTime weekStartTime)
    {
        this.firstRewardResult = firstReward;
        this.secondRewardResult = secondReward;
        this.rewards = rewardResults;
        this.leaderboardWeekStartTime = weekStartTime;
    }

    protected override void OnRun()
    {
        StartCoroutine(MainFlow());
    }

    IEnumerator MainFlow()
    {
        // flag whether rewards were earned
        var hasRewards = LocalPlayerEarnedRewards();

        // show winners panel
        if (firstRewardResult != null && firstRewardResult.topFinishers != null && firstRewardResult.topFinishers.Count > 0)
        {
            winnersPanel = LeaderboardWeeklyWinnersPanel.Create();
            winnersPanel.Init(firstRewardResult.statistic, leaderboardWeekStartTime);

            yield return StartCoroutine(winnersPanel.InitialSequence());

            if (firstRewardResult != null)
            {
                yield return StartCoroutine(winnersPanel.DisplayEntries(firstRewardResult));
            }

			yield return StartCoroutine(winnersPanel.ShowNextButton());			

            click = winnersPanel.CreateClicklistener();
            yield return StartCoroutine(click);

			yield return StartCoroutine(winnersPanel.HideNextButton());

            // With no second event the sequence goes straight from the first event's entries to
            // ExitPanel.
            if (secondRewardResult != null)
            {
                yield return StartCoroutine(winnersPanel.SwitchStat(secondRewardResult.statistic));
                yield return StartCoroutine(winnersPanel.DisplayEntries(secondRewardResult));
                // The rewards message appears only on the second event's stage, with hasRewards
                // passed through.
                yield return StartCoroutine(winnersPanel.RewardsMessage(hasRewards));

				yield return StartCoroutine(winnersPanel.ShowNextButton());

                click = winnersPanel.CreateClicklistener();
                yield return StartCoroutine(click);
				
				yield return StartCoroutine(winnersPanel.HideNextButton());
            }

            yield return StartCoroutine(winnersPanel.ExitPanel());
            winnersPanel.Destroy();
        }

        // hasRewards is true when either event's rewards list is non-empty.
        if (hasRewards)
        {
            yield return StartCoroutine(ShowRewards());
        }

        NotifyComplete();
    }

    IEnumerator ShowRewards()
    {
        rewardsPanel = LeaderboardWeeklyRewardsPanel.Create();
        rewardsPanel.Init(firstRewardResult, secondRewardResult, leaderboardWeekStartTime);

        yield return StartCoroutine(rewardsPanel.InitialSequence());

        click = rewardsPanel.CreateClicklistener();
        yield return StartCoroutine(click);

        // The collect button is hidden after its click and before the collect sequence plays.
        yield return StartCoroutine(rewardsPanel.HideCollectButton());
        yield return StartCoroutine(rewardsPanel.CollectRewards());
        yield return StartCoroutine(rewardsPanel.ExitPanel());
        rewardsPanel.Destroy();

        yield return StartCoroutine(CollectPacks());
    }

    /// <summary>
    /// Covers destruction partway through the flow, when a panel may still be open.
    /// </summary>
    protected override void OnDestroy()
    {
        if (winnersPanel != null)
        {
            winnersPanel.Destroy();
        }

        if (rewardsPanel != null)
        {
            rewardsPanel.Destroy();
        }
    }

    bool LocalPlayerEarnedRewards()
    {
        return (firstRewardResult != null && firstRewardResult.rewards != null && firstRewardResult.rewards.Count > 0)
            || (secondRewardResult != null && secondRewardResult.rewards != null && secondRewardResult.rewards.Count > 0);
    }

    IEnumerator CollectPacks()
    {
        if (rewards != null)
        {
            // Sub-containers from every result go into one container, so a single pack opening
            // shows everything. Example: results with 2 and 1 sub-containers give one
            // PackOpeningCommand over 3.
            ItemContainerResult itemContainer = new ItemContainerResult();
            itemContainer.subContainers = new List<ItemSubContainerResult>();
            foreach (CollectLeaderboardEventRewardResult result in rewards)
            {
                if (result != null)
                {
                    // Balance and items are applied for each result before any pack opens.
                    UserLogic.BalanceUpdate(result.balance);
                    UserLogic.HandleItemContainer(result.itemContainer);

                    if (result.itemContainer != null && result.itemContainer.subContainers != null)
                    {
                        itemContainer.subContainers.AddRange(result.itemContainer.subContainers);
                    }
                }
            }

            // No pack opening runs when no result brought sub-containers.
            if (itemContainer.subContainers.Count > 0)
            {
                var packOpeningCommand = PackOpeningCommand.Create(this, itemContainer, true, null);
                yield return StartCoroutine(packOpeningCommand.RunAndWait());
                packOpeningCommand.Destroy();
            }
        }
    }
}
