/*
 * Store category bar: four toggles select the store section, a sign-in area is shown or hidden on
 * request, and a countdown timer is kept for the player-pack section. Init records whether the
 * Players category is open and then creates or refreshes the timer from PlayerPackTimeRemaining,
 * which must be set before Init for the timer to read it.
 */
using System;
using UnityEngine;

public class StoreNavPanel : BasePanel
{
    [Header("Timers")]
    public GameObject timerPrefab;

    public GameObject timerLocator;

    [Header("Toggles")]
    public UIToggle packsToggle;

    public UIToggle playersToggle;
    public UIToggle specialsToggle;
    public UIToggle vipToggle;

    [Header("Sections")]
    public GameObject platformSigninSection;

    [Header("Buttons")]
    public UIButton platformSignInButton;

    [Header("Misc")]
    public UISprite starterBundlesTimerBackground;

    [Header("Labels")]
    public UILabel notSignedInLabel;

    [HideInInspector]
    public TimerEntry playerPackExpirationTimer;

    private bool showPlayerPacks;
    private TimerEntry starterBundlesExpirationTimer;

    public DateTime PlayerPackTimeRemaining { get; set; }

    public static StoreNavPanel Create()
    {
        var panel = PanelHelper.Create<StoreNavPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        panel.notSignedInLabel.text = PurchaseLogic.NotSignedInText();
        return panel;
    }

    /// <summary>
    /// Builds a new listener on every call, attached to the four toggles and the sign-in button.
    /// </summary>
    public ClickListener CreateClicklistener()
    {
        var listener = new ClickListener();
        listener.Attach(playersToggle);
        listener.Attach(packsToggle);
        listener.Attach(specialsToggle);
        listener.Attach(vipToggle);
        listener.Attach(platformSignInButton);
        return listener;
    }

    public void Init(StoreCategory category)
    {
        showPlayerPacks = category == StoreCategory.Players;
        InitPlayerPackExpirationTimer(PlayerPackTimeRemaining);
    }

    public void NotSignedIn()
    {
        platformSigninSection.SetActive(true);
    }

    public void HideNotSignedInMessage()
    {
        platformSigninSection.SetActive(false);
    }

    public void SwitchToggleTo(StoreCategory category)
    {
        // All four toggles are cleared first so exactly one ends up on; any category other than
        // VIP, Bundles or Players, Packs included, selects the packs toggle.
        packsToggle.Set(false, true);
        playersToggle.Set(false, true);
        specialsToggle.Set(false, true);
        vipToggle.Set(false, true);

        switch (category)
        {
            case StoreCategory.VIP:
                vipToggle.Set(true, true);
                break;
            case StoreCategory.Bundles:
                specialsToggle.Set(true, true);
                break;
            case StoreCategory.Players:
                playersToggle.Set(true, true);
                break;
            default:
                packsToggle.Set(true, true);
                break;
        }
    }

    private void InitPlayerPackExpirationTimer(DateTime expirationTime)
    {
        if (showPlayerPacks)
        {
            // The timer object is created under timerLocator only the first time Players is shown;
            // later calls reuse it and just re-init it with the new expiration.
            if (playerPackExpirationTimer == null)
            {
                var timerGameObject = NGUITools.AddChild(timerLocator, timerPrefab);
                playerPackExpirationTimer = timerGameObject.GetComponent<TimerEntry>();
            }

            playerPackExpirationTimer.Init(TimerEntry.TimerType.PlayerPacksRefresh, expirationTime, 
                TimerEntry.OriginalDurationSpanType.MultipleHours);
        }

        // Outside Players an existing timer is hidden rather than destroyed; if none was ever
        // created there is nothing to hide.
        if (playerPackExpirationTimer != null)
        {
            playerPackExpirationTimer.Visibility(showPlayerPacks);
        }
    }

    private bool IsBundleCategory(StoreCategory category)
    {
        return category == StoreCategory.Bundles;
    }
}
