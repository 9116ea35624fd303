/*
 * Shows the post-game reward panel and, when tier progression is requested, plays out the reward
 * sequence while holding the rewarded currency back from the visible balance. Create stores the
 * flag, and OnRun builds the nav handle and the panel. MainFlow then either waits for a single
 * click or runs TierProgressionFlow. In the tier path, InitCurrency subtracts the rewarded soft
 * and premium amounts before the animation, and SetCurrency adds them back after CollectRewards,
 * so the two must run as a pair. OnExit removes the nav handle and OnDestroy destroys the panel.
 */
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;
using Prime31;

public class ProgressCommand : TypedBaseCommand<ProgressCommand>
{
    public ProgressRewardPanel rewardPanel;
    /// <summary>
    /// Set once in Create; it chooses the flow in MainFlow and the back button state in
    /// CreateHandle.
    /// </summary>
    private bool showTierProgression;
    /// <summary>
    /// Reward totals summed by InitCurrency from the leaderboard reward items. They start at zero,
    /// so if InitCurrency returns early, SetCurrency adds nothing back.
    /// </summary>
    private int softCurrency;
    private int premiumCurrency;
    private MenuNavCommand.NavHandle navHandle;

    public static ProgressCommand Create(BaseCommand parent, bool handleTierProgression)
    {
        ProgressCommand ret = TypedBaseCommand<ProgressCommand>.Create(parent);
        ret.showTierProgression = handleTierProgression;
        return ret;
    }
    
    protected override void OnRun()
    {
        CreateHandle();
        rewardPanel = ProgressRewardPanel.Create();
        rewardPanel.Init(showTierProgression);
        StartCoroutine(MainFlow());
    }

    private IEnumerator MainFlow()
    {
        if (!showTierProgression)
        {
            ClickListener click = rewardPanel.CreateClickListener();
            yield return StartCoroutine(click);
            Exit();
        }
        else
        {
            yield return StartCoroutine(TierProgressionFlow());
        }
    }
    private IEnumerator TierProgressionFlow()
    {
        InitCurrency();
        // The balance still excludes the rewards at this point; SetCurrency restores them only
        // after CollectRewards finishes, so the counters rise at collection time.
        yield return StartCoroutine(rewardPanel.ShowTierProgression());
        rewardPanel.DisplayRewards();
        ClickListener click = rewardPanel.CreateClickListener();
        yield return StartCoroutine(click);
        yield return StartCoroutine(rewardPanel.CollectRewards());
        // Adds back exactly what InitCurrency subtracted. Example: a basic balance of 500 with
        // reward packages of 100 and 50 shows 350 until this line, then 500 again.
        SetCurrency();
        yield return StartCoroutine(rewardPanel.CloseRewards());
        yield return StartCoroutine(rewardPanel.NextTier());
        rewardPanel.ShowContinueButton(true);
        click = rewardPanel.CreateClickListener();
        yield return StartCoroutine(click);
        rewardPanel.ShowContinueButton(false);
        Exit();
    }
    
    private void OnBackButton()
    {
        Exit();
    }
    
    private void CreateHandle()
    {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        // During tier progression back is disabled, so the player cannot leave between
        // InitCurrency and SetCurrency. Otherwise back is visible and exits.
        navHandle.backButtonState = showTierProgression ? MenuNavCommand.ButtonState.Disabled : MenuNavCommand.ButtonState.Visible;
        navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
        navHandle.currencyDisplay = MenuNavCommand.SoftAndPremium;
        navHandle.enabledCurrencyButtons = MenuNavCommand.SoftAndPremium;
        if (!showTierProgression)
        {
            navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
        }        
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }
    private void InitCurrency()
    {
        // Without an active game session or summary there are no rewards to hold back, and the
        // balance is left untouched.
        if (ApplicationSession.Instance.activeGameSession == null || ApplicationSession.Instance.activeGameSession.gameSummary == null)
        {
            return;
        }
        ItemContainerResult itemContainer = ApplicationSession.Instance.activeGameSession.gameSummary.leaderboardRewardsItemContainer;
        if (itemContainer != null && itemContainer.displayItems != null)
        {
            // Only basic and premium currency packages count and other item types are ignored;
            // several packages of one type add up.
            foreach (ItemResult item in itemContainer.displayItems)
            {
                if (item.itemType == ItemType.BasicCurrencyPackage)
                {
                    softCurrency += item.quantity;
                }
                else if (item.itemType == ItemType.PremiumCurrencyPackage)
                {
                    premiumCurrency += item.quantity;
                }
            }
        }
        BalanceResult balance = ApplicationSession.Instance.activeUser.balance;
        balance.basic -= softCurrency;
        balance.premium -= premiumCurrency;
        UserLogic.BalanceUpdate(balance);
    }

    private void SetCurrency()
    {
        BalanceResult balance = ApplicationSession.Instance.activeUser.balance;
        balance.basic += softCurrency;
        balance.premium += premiumCurrency;
        UserLogic.BalanceUpdate(balance);
    }
    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }
    protected override void OnDestroy()
    {
        if(rewardPanel != null) rewardPanel.Destroy();
    }
}
