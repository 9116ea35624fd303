/*
 * Runs the menu's top navigation bar: back and next buttons, currency balances and a streak timer.
 * Callers drive it through methods that compare the requested state with the one stored in a
 * field, and a tween or swap plays only when that state changes. PlayTween points shared enter and
 * exit UIPlayTween objects at numbered tween groups and plays both, so a single call can animate
 * either button. Balance text is refreshed by Init, which runs again whenever the user or that
 * user's balance changes. Start and OnUserUpdate subscribe to those events, and OnDestroy removes
 * the subscriptions.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Baseball.DAO.Results;
using UnityEngine;

public class MenuNavPanel : BasePanel
{
    /// <summary>
    /// Passed as a tween group when one side of PlayTween should animate nothing.
    /// </summary>
    readonly int noTween = -1;

    [HeaderAttribute("Tweens")]
    public UIPlayTween enterPlayTween;
    public UIPlayTween exitPlayTween;

    [HeaderAttribute("Currency Entries")]
    public CurrencyEntry soft;
    public CurrencyEntry premium;
    public CurrencyEntry clubhouse;
    public UITable currencyEntryTable;

    [HeaderAttribute("Clubhouse Currency")]
    public ItemEntry clubhouseCurrencyIconEntry;

    [HeaderAttribute("Currency Tweens")]
    public UIPlayTween currencyPlayTween;
    public int currencyEnterTweenGroup = 127;
    public int currencyExitTweenGroup = 128;

    [HeaderAttribute("Navigation Entries")]
    public NavigationEntry back;
    public NavigationEntry next;

    [HeaderAttribute("Timers")]
    public StreakTimer streakTimer;
    
    /// <summary>
    /// Built in Awake in the fixed order soft, premium, clubhouse. Every loop that attaches
    /// buttons, resizes colliders or applies currency flags walks this list.
    /// </summary>
    List<CurrencyEntry> currencyEntries;

    MenuNavCommand.CurrencyFlags prevCurrencyFlags;
    MenuNavCommand.ButtonState backButtonState;
    MenuNavCommand.ButtonState nextButtonState;
    MenuNavCommand.ObjectState streakButtonState;
    bool onBalanceUpdateRegistered;
    BackButtonHelper backButtonHelper;
    
    public static MenuNavPanel Create()
    {
        MenuNavPanel panel = PanelHelper.Create<MenuNavPanel>(UIRoot.Scaling.ConstrainedOnMobiles);

        // Both buttons start Hidden, so the first Show call plays its enter tween.
        panel.backButtonState = MenuNavCommand.ButtonState.Hidden;
        panel.nextButtonState = MenuNavCommand.ButtonState.Hidden;
        panel.backButtonHelper = BackButtonHelper.Create(panel.gameObject, 1000);

        return panel;
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener click = new ClickListener();

        click.Attach(back.Button);
        click.Attach(next.Button);

        foreach (var ce in currencyEntries)
        {
            click.Attach(ce.button);
        }

        // Links the back button to the helper; whether the helper acts is switched later by
        // UpdateBackButtonHelper.
        backButtonHelper.LinkButton(click, back.Button.gameObject);

        return click;
    }

    void Awake()
    {
        currencyEntries = new List<CurrencyEntry>()
        {
            soft, premium, clubhouse
        };
    }

    /// <summary>
    /// If no user exists yet, balance subscription is deferred to OnUserUpdate, which subscribes
    /// each updated user once.
    /// </summary>
    void Start()
    {
        UserLogic.OnUserUpdate += OnUserUpdate;
        if (ApplicationSession.Instance.activeUser != null)
        {
            ApplicationSession.Instance.activeUser.OnBalanceResultUpdated += OnBalanceResultUpdate;
            onBalanceUpdateRegistered = true;
        }
    }

    public void Init()
    {
        var user = ApplicationSession.Instance.activeUser;
        int clubhouseBasicTicketBalanceValue = 0;
        // With no active user the labels keep their previous text, and the clubhouse icon is set
        // up with a balance of 0.
        if (user != null)
        {
            var cash = MathHelper.GetStringForCurrency(user.balance.basic);
            var premiumBucks = MathHelper.GetStringForCurrency(user.balance.premium);
            var clubhouseTickets = MathHelper.GetStringForCurrency(user.balance.clubhouseBasicTicketBalance);
            soft.SetValue(cash);
            premium.SetValue(premiumBucks);
            clubhouse.SetValue(clubhouseTickets);
            clubhouseBasicTicketBalanceValue = ClubhouseLogic.ClubhouseBasicBalance;
        }
        SetClubhouseCurrencyIcon(clubhouseBasicTicketBalanceValue);

        StartCoroutine(WaitAndResizeButtonColliders());
    }

    public void SetVip()
    {
        premium.SetVIPIndicators();
    }

    void SetClubhouseCurrencyIcon(int currentClubhouseBasicTicketBalance)
    {
        RewardLogic.InitRewardUsingItemAssetUrl(clubhouseCurrencyIconEntry, ClubhouseLogic.CreateItemResultForClubhouseCurrencyTooltip(ItemType.ClubhouseBasicTicket, currentClubhouseBasicTicketBalance), ItemEntry.TooltipLocation.Bottom);
    }

    IEnumerator WaitAndResizeButtonColliders()
    {
        // Waits one frame, sizes each button's collider to its widgets, then repositions the table
        // so entries lay out around the new sizes.
        yield return 1;

        foreach (var ce in currencyEntries)
        {
            NGUITools.UpdateWidgetCollider(ce.button.gameObject, true);
        }
        currencyEntryTable.Reposition();
    }

    public void ShowBackButton(Action callback)
    {
        // The tween plays only on the change from Hidden to shown. If the button is already shown,
        // no tween plays and callback is never invoked, but the state is still set to Visible.
        if (backButtonState == MenuNavCommand.ButtonState.Hidden)
        {
            PlayTween(callback, 100, 499);
        }

        backButtonState = MenuNavCommand.ButtonState.Visible;
    }

    public void HideBackButton(Action callback)
    {
        if (backButtonState != MenuNavCommand.ButtonState.Hidden)
        {
            PlayTween(callback, 95, 510); 
        }

        backButtonState = MenuNavCommand.ButtonState.Hidden;
    }

    public void ShowNextButton(Action callback)
    {
        if (nextButtonState == MenuNavCommand.ButtonState.Hidden)
        {
            PlayTween(callback, 101,noTween);
        }

        nextButtonState = MenuNavCommand.ButtonState.Visible;
    }

    public void HideNextButton(Action callback)
    {
        if (nextButtonState != MenuNavCommand.ButtonState.Hidden)
        {
            // Only the exit side animates here, because the enter group is noTween.
            PlayTween(callback, noTween, 94);
        }

        nextButtonState = MenuNavCommand.ButtonState.Hidden;
    }

    public void UpdateNavButtons(MenuNavCommand.ButtonState backState, MenuNavCommand.ButtonState nextState)
    {
        back.UpdateVisual(MenuNavCommand.ButtonType.Back, backState, () => { });
        next.UpdateVisual(MenuNavCommand.ButtonType.Next, nextState, () => { });

        // A back state of Enabled matches neither branch, so no tween plays, yet the state is
        // stored and the helper is enabled. Next treats any non-Hidden state, Enabled included, as
        // a show.
        if (backState == MenuNavCommand.ButtonState.Hidden)
        {
            HideBackButton(() => { });
        }
        else if (backState == MenuNavCommand.ButtonState.Visible)
        {
            ShowBackButton(() => { });
        }
        // Overwrites the Visible that ShowBackButton stores, so an Enabled state reaches
        // UpdateBackButtonHelper unchanged.
        backButtonState = backState;
        UpdateBackButtonHelper();

        if (nextState == MenuNavCommand.ButtonState.Hidden)
        {
            HideNextButton(() => { });
        }
        else if (nextState != MenuNavCommand.ButtonState.Hidden)
        {
            ShowNextButton(() => { });
        }
        nextButtonState = nextState;
    }

    void UpdateBackButtonHelper()
    {
        switch (backButtonState)
        {
            case MenuNavCommand.ButtonState.Hidden:
            // Hidden and any state not listed below disable the helper.
            default:
                backButtonHelper.enabled = false;
                break;
            case MenuNavCommand.ButtonState.Visible:
            case MenuNavCommand.ButtonState.Enabled:
                backButtonHelper.enabled = true;
                break;
        }
    }

    public void UpdateCurrencyButtons(MenuNavCommand.CurrencyFlags buttonFlags)
    {
        foreach (var ce in currencyEntries)
        {
            ce.UpdateButton(buttonFlags);
        }
    }

    public void UpdateCurrencies(MenuNavCommand.CurrencyFlags currencyFlags)
    {
        // SwapCurrencies sets prevCurrencyFlags as soon as it starts, so a repeat call with the
        // same flags while the swap is still animating starts no second swap.
        if (currencyFlags != prevCurrencyFlags)
        {
            StartCoroutine(SwapCurrencies(currencyFlags));
        }
    }

    IEnumerator SwapCurrencies(MenuNavCommand.CurrencyFlags currencyFlags)
    {
        prevCurrencyFlags = currencyFlags;

        // Entries are swapped only after the exit tween finishes. Colliders and layout are then
        // updated before the enter tween plays.
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(currencyPlayTween, currencyExitTweenGroup, AnimationOrTween.Direction.Forward));
        foreach (var ce in currencyEntries)
        {
            SetEntryVisibilityState(ce, currencyFlags);
        }

        yield return StartCoroutine(WaitAndResizeButtonColliders());

        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(currencyPlayTween, currencyEnterTweenGroup, AnimationOrTween.Direction.Forward));
    }

    void SetEntryVisibilityState(CurrencyEntry entry, MenuNavCommand.CurrencyFlags currencyFlags)
    {
        bool setActive = MenuNavCommand.TestCurrencyFlag(currencyFlags, entry.referenceFlag);
        // HideEntry runs only for an entry going from inactive to active, and before it is
        // activated; entries that are already active, or are being turned off, skip it.
        if (setActive && !entry.gameObject.activeSelf)
        {
            entry.HideEntry();
        }
        entry.gameObject.SetActive(setActive);
    }

    public void UpdateStreakTimer(MenuNavCommand.ObjectState streakState)
    {
        // A repeated call with an unchanged state leaves the timer alone.
        if(streakState == streakButtonState)
        {
            return;
        }

        streakButtonState = streakState;
        streakTimer.ShowTimer(streakState == MenuNavCommand.ObjectState.Visible);
    }

    void PlayTween(Action callback, int enterGroup, int exitGroup, Action onFinished = null)
    {
        enterPlayTween.tweenGroup = enterGroup;
        enterPlayTween.Play(true);

        exitPlayTween.tweenGroup = exitGroup;
        exitPlayTween.Play(true);

        if (callback != null)
        {
            // Both callbacks are added as one-shot delegates on the enter tween's onFinished, so
            // each fires once when that tween finishes.
            EventDelegate.Add(enterPlayTween.onFinished, () => callback(), true);
        }
        if (onFinished != null)
        {
            EventDelegate.Add(enterPlayTween.onFinished, () => onFinished(), true);
        }
    }

    void OnUserUpdate(User user)
    {
        Init();
        if (user != null)
        {
            // Removing the handler before adding it keeps a user who is updated again from being
            // subscribed twice.
            user.OnBalanceResultUpdated -= OnBalanceResultUpdate;
            user.OnBalanceResultUpdated += OnBalanceResultUpdate;
            onBalanceUpdateRegistered = true;
        }

        StartCoroutine(WaitAndResizeButtonColliders());
    }

    void OnBalanceResultUpdate(BalanceResult balance)
    {
        Init();
    }

    void OnDestroy()
    {
        UserLogic.OnUserUpdate -= OnUserUpdate;
        // Only the current active user is unsubscribed, and the flag skips this when no
        // subscription was ever made.
        if (onBalanceUpdateRegistered && ApplicationSession.Instance.activeUser != null)
        {
            ApplicationSession.Instance.activeUser.OnBalanceResultUpdated -= OnBalanceResultUpdate;
        }
    }
}
