/*
 * Fills one goal card in the clubhouse screen from a ClubhouseGoalResult and plays its slide and
 * collect animations. The caller picks InitClubhouseGoal or InitTeamGoal; both store the goal and
 * then run the same chain of reward, label, slider and collection-state setup. Team goals also
 * start the countdown timer, while club goals hide the timer section. The stored goal field is
 * shared state that the later steps, the deep link choice and the collect countdown all read, so
 * an Init method must run before CollectCowbell.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;
using TORRIFEN.Extensions;

public class ClubhouseGoalEntry : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject timerPrefab;

    [Header("Sections")]
    public GameObject rewardsSection;
    public GameObject collectSection;
    public GameObject timerSection;

    [Header("Locators")]
    public GameObject timerLocator;

    [Header("Buttons")]
    public UIButton collectButton;
    public DeepLinkButton deepLinkButton;

    [Header("Labels")]
    public UILabel clubOrTeam;
    public UILabel goalName;
    public UILabel goalAmount;
    public UILabel progressValue;

    [Header("ProgressBar")]
    public UISlider progressSlider;
    public UIPlaySound progressBarTick;

    [Header("Rewards")]
    public UIGrid rewardGrid;
    public ItemEntry leftReward;
    public ItemEntry rightReward;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public ClubhouseCollectGoalButton collectGoalButton;
    public float backToZeroTimer = 1.0f;
    public int slideOutTweenGroup = 9;
    public int slideInTweenGroup = 10;
    
    public ClubhouseGoalTimer GoalTimer { get; private set; }

    private ClubhouseGoalResult goal;

    /// <summary>
    /// The timer prefab is spawned under its locator on wake, so GoalTimer exists before
    /// InitTeamGoal starts it.
    /// </summary>
    private void Awake()
    {
        var timerObj = timerLocator.AddChild(timerPrefab);
        GoalTimer = timerObj.GetComponent<ClubhouseGoalTimer>();
    }

    public void InitClubhouseGoal(ClubhouseGoalResult goal)
    {
        // Stored first because SetDeepLink, SetCollectionState and ReverseGoalAmount read the
        // field rather than the parameter.
        this.goal = goal;
        SetIdentifierText(StringTable.GetExpandedString("clubhouse.goal.club"));
        collectGoalButton.goalType = ClubhouseCollectGoalButton.GoalType.Clubhouse;
        InitWithoutTimer(goal);
        SetDeepLink();
    }

    public void InitTeamGoal(ClubhouseGoalResult goal)
    {
        this.goal = goal;
        SetIdentifierText(StringTable.GetExpandedString("clubhouse.goal.team"));
        collectGoalButton.goalType = ClubhouseCollectGoalButton.GoalType.Team;
        InitWithTimer(goal);
        SetDeepLink();
    }

    /// <summary>
    /// Collecting counts the progress display down from the goal's maximum to zero, and the caller
    /// can wait on the returned coroutine.
    /// </summary>
    public IEnumerator CollectCowbell()
    {
        yield return StartCoroutine(ReverseGoalAmount());
    }

    public IEnumerator SlideOut()
    { 
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, slideOutTweenGroup, AnimationOrTween.Direction.Forward));
    }

    public IEnumerator SlideIn()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, slideInTweenGroup, AnimationOrTween.Direction.Forward));
    }

    /// <summary>
    /// Each step waits tick seconds, so the whole count lasts about backToZeroTimer seconds. For
    /// example, maxValue 100 and backToZeroTimer 1.0 give tick = 1 / (100 / 1) = 0.01 s per step,
    /// with the label going 99/100, 98/100 ... 0/100.
    /// </summary>
    private IEnumerator ReverseGoalAmount()
    {
        var value = goal.maxValue;
        var tick = 1.0f / ((float) value / backToZeroTimer);

        while (value > 0)
        {
            value--;
            progressValue.text = $"{value}/{goal.maxValue}";
            progressSlider.value = value / (float)goal.maxValue;
            PlayTick(value);
            yield return new WaitForSeconds(tick);
        }
    }

    /// <summary>
    /// Upgrade goals link to the combine screen, and every other goal type links to playing a game.
    /// </summary>
    private void SetDeepLink()
    {
        switch (goal.goalType)
        {
            case ClubhouseGoalType.Upgrades:
                deepLinkButton.deepLink = new CombineDeepLink();
                break;
            default:
                deepLinkButton.deepLink = new PlayGameDeepLink();
                break;
        }
    }

    /// <summary>
    /// Thins out the tick sound on long countdowns: for a maximum of 50 or more it plays on every
    /// third value, for 30 to 49 on every even value, and below 30 on every step. With maxValue 60,
    /// values 57, 54 ... 0 tick, which is 20 sounds.
    /// </summary>
    private void PlayTick(int value)
    {
        var playTick = false;

        if (goal.maxValue >= 50)
        {
            if (value % 3 == 0)
            {
                playTick = true;
            }
        }
        else if (goal.maxValue >= 30)
        {
            if (value % 2 == 0)
            {
                playTick = true;
            }
        }
        else
        {
            playTick = true;
        }

        if (playTick)
        {
            progressBarTick.Play();
        }
    }

    private void SetIdentifierText(string identifier)
    {
        clubOrTeam.text = identifier;
    }

    private void InitWithoutTimer(ClubhouseGoalResult goal)
    {
        Init(goal, false);
        timerSection.SetActive(false);
    }

    private void InitWithTimer(ClubhouseGoalResult goal)
    {
        Init(goal, true);
        InitTimer(goal);
    }

    /// <summary>
    /// Order matters: InitReward shows the reward section, and SetCollectionState may then replace
    /// it with the collect or completed view.
    /// </summary>
    private void Init(ClubhouseGoalResult goal, bool isTeamGoal)
    {
        InitReward(goal);
        InitLabels(goal, isTeamGoal);
        InitSlider(goal);
        SetCollectionState(goal);
    }

    private void InitLabels(ClubhouseGoalResult goal, bool isTeamGoal)
    {
        goalName.text = ClubhouseLogic.GoalName(goal, isTeamGoal);
    }

    private void InitSlider(ClubhouseGoalResult goal)
    {
        progressSlider.value = ClubhouseLogic.GoalProgress(goal);
        progressValue.text = ClubhouseLogic.ProgressValue(goal);
    }

    private void InitTimer(ClubhouseGoalResult goal)
    {
        GoalTimer.StartTimer(goal.ExpiresOn);
    }

    /// <summary>
    /// With no rewards it returns after showing the section, so neither reward entry is filled and
    /// the grid is not repositioned.
    /// </summary>
    private void InitReward(ClubhouseGoalResult goal)
    {
        ShowRewardSection();

        if (goal.rewards.Count < 1) return;
        RewardLogic.InitRewardUsingItemAssetUrl(leftReward, goal.rewards[0], ItemEntry.TooltipLocation.Top, true);
        leftReward.SetTooltipGlobalScaleToReadableSize();
        
        // With a single reward, the right entry's parent is hidden so the grid lays out only one
        // item.
        if (goal.rewards.Count < 2)
        {
            rightReward.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            RewardLogic.InitRewardUsingItemAssetUrl(rightReward, goal.rewards[1], ItemEntry.TooltipLocation.Top, true);
            rightReward.SetTooltipGlobalScaleToReadableSize();
        }

        // The grid is repositioned a frame later, after the hidden or shown entries have settled.
        StartCoroutine(OneTick());
    }

    /// <summary>
    /// Initial shows the rewards and the deep link, Uncollected shows the collect button, and any
    /// other state shows the rewards marked as completed.
    /// </summary>
    private void SetCollectionState(ClubhouseGoalResult goal)
    {
        if (IsInitial)
        {
            ShowRewardSection();
            return;
        }
        if (IsUncollected) ShowCollectSection();
        else ShowAllCollected();
    }

    private void ShowRewardSection()
    {
        deepLinkButton.gameObject.SetActive(true);
        collectSection.SetActive(false);
        rewardsSection.SetActive(true);
    }

    private void ShowCollectSection()
    {
        deepLinkButton.gameObject.SetActive(false);
        rewardsSection.SetActive(false);
        collectSection.SetActive(true);
    }

    private void ShowAllCollected()
    {
        deepLinkButton.gameObject.SetActive(false);
        rewardsSection.SetActive(true);
        collectSection.SetActive(false);
        leftReward.SetCompleted();
        rightReward.SetCompleted();
    }

    private bool IsInitial => goal.state == ClubhouseGoalState.Initial;
    private bool IsUncollected => goal.state == ClubhouseGoalState.Uncollected;

    /// <summary>
    /// Yielding a plain value waits one frame before the grid re-lays out its children.
    /// </summary>
    private IEnumerator OneTick()
    {
        yield return 1;
        rewardGrid.Reposition();
    }
}
