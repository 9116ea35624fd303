/*
 * Menu canvas for the clubhouse that shows the member's current team goal, its progress, up to two
 * rewards, and a notification while the goal is uncollected. Init records its index and deep link
 * and links its button back to itself. It then fills the goal section, but only for clubhouse
 * members.
 */
using Baseball.DAO.Results;

public class ClubhouseCanvas : MenuCanvas
{
    public UnityEngine.GameObject notification;

    [UnityEngine.Header("Goal")]
    public UILabel goalLabel;
    public UILabel progressLabel;
    public UIProgressBar goalProgress;

    [UnityEngine.Header("Rewards")]
    public UIGrid rewardGrid;
    public ItemEntry leftReward;
    public ItemEntry rightReward;

    public override void Init(int index, DeepLink deepLink = null, string assetUrl = "")
    {
        this.deepLink = deepLink;
        Index = index;
        canvasButton.menuCanvas = this;

        InitGoals();
    }

    private void InitGoals()
    {
        // Non-members skip the goal section, leaving its widgets as authored.
        if(!ClubhouseLogic.IsClubhouseMember)
        {
            return;
        }

        ClubhouseGoalResult goal = ApplicationSession.Instance.clubhouseMember.goal;
        SetTeamGoal(goal);
        SetTeamReward(goal);
        SetNotification(goal);
    }

    private void SetTeamGoal(ClubhouseGoalResult goal)
    {
        goalLabel.text = ClubhouseLogic.GoalName(goal, true);
        progressLabel.text = ClubhouseLogic.ProgressValue(goal);
        goalProgress.value = ClubhouseLogic.GoalProgress(goal);
    }

    private void SetTeamReward(ClubhouseGoalResult goal)
    {
        // With no rewards, both slots are left untouched; with one reward, the right slot's parent
        // is hidden; only the first two rewards are ever shown.
        if(goal.rewards.Count < 1)
        {
            return;
        }

        RewardLogic.InitRewardUsingItemAssetUrl(leftReward, goal.rewards[0], ItemEntry.TooltipLocation.Top);
        leftReward.SetTooltipGlobalScaleToReadableSize();

        if(goal.rewards.Count < 2)
        {
            rightReward.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            RewardLogic.InitRewardUsingItemAssetUrl(rightReward, goal.rewards[1], ItemEntry.TooltipLocation.Top);
            rightReward.SetTooltipGlobalScaleToReadableSize();
        }
    }

    private void SetNotification(ClubhouseGoalResult goal)
    {
        // The notification shows only while the goal is in the Uncollected state.
        notification.SetActive(goal.state == ClubhouseGoalState.Uncollected);
    }
}
