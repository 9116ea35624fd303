/*
 * Drives the main menu screen. Init fills the team name, currency and level labels from a User,
 * then refreshes each badge, locked-button overlay, league logo and VIP marker from static logic
 * classes and ApplicationSession. Start makes Init rerun on every UserLogic.OnUserUpdate until
 * OnDestroy removes the handler. One UIPlayTween serves every animation: each method writes a
 * group number into tweenGroup and then plays it. CreateClickListener stores the listener c that
 * HidePanel, UnlockUI, LockButtons and HitBallOutOfPark use, and it links the placeholder back
 * button that Awake creates. Each XxxFTE method limits input to the buttons it names, and most
 * matching End methods release that limit through UnlockUI.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// Screen contents and coding for MenuPanels
public class MenuPanel : BasePanel
{
    [Header("Sprites")]
    public UISprite softCurrencySprite;
    public UISprite premiumCurrencySprite;
    
    [Header("Labels")]
    public UILabel softCurrency;
    public UILabel premiumCurrency;
    public UILabel level;
    public UILabel teamName;

    [Header("Tweens")]
    public UIPlayTween playTween;

    [Header("Subsections")]
    public GameObject flareParent;
    public GameObject mainContent;
    public GameObject leagueNotifications;
    public GameObject clubhouseNotifications;
    public GameObject extendedMenusSection;
    public GameObject extendedMenusHiddenSection;
    public PitcherStartsAreaEntry pitcherStartsAreaEntry;

    [Header("Buttons")]
    public UIButton softCurrencyButton;
    public UIButton premiumCurrencyButton;
    public UIButton settingsButton;
    public UIButton playGameButton;
    public UIButton rosterButton;
    public UIButton leaguesButton;
    public UIButton storeButton;
    public UIButton earnCreditsButton;
    public UIButton fteStoreCloseButton;
    public UIButton clubhouseButton;
    public UIButton goalsButton;
    public UIButton leaderboardsButton;
    public UIButton achievementsButton;
    public UIButton friendsButton;
    public TeamCardCount teamCardCount;
    
    [Header("FTE")] 
    public GameObject storeFTE;
    public GameObject mainFTE;
    public GameObject playFTE;
    public GameObject packFTE;
    public GameObject leaguesFTE;
    public GameObject skillsFTE;
    public GameObject achievementsFTE;
    public GameObject friendsFTE;

    [Header("Level Progress")]
    public GameObject xpProgressButton;
    public UISlider progressSlider;
    public UILabel xpProgressLabel;

    [Header("Leagues")]
    public GameObject leaguesDisabledObject;
    public GameObject leaguesTooltipObject;
    public GameObject leagueLogoSection;
    public LeagueLogoEntryLocator leagueLogoLocator;
    public UILabel leaguesTooltipLevelLabel;

    [Header("Clubhouse")]
    public GameObject clubhouseDisabledObject;
    public GameObject clubhouseTooltipObject;
    public UILabel clubhouseTooltipLevelLabel;

    [Header("VIP")]
    public GameObject vipIndicatorPrefab;
    public GameObject vipLocator;
    public GameObject vipStretchObject;
    
    [Header("Leaderboards")]
    public GameObject leaderboardNotification;
    
    [Header("AchievementPiPs")]
    public GameObject achievementPipAnimated;
    public GameObject achievementPipStatic;
    
    [Header("Friends")]
    public GameObject friendNotification;

    [Header("BallLights")]
    public GameObject ballLights;

    //Tween groups
    public int enterTweenGroup = 510;
    /// <summary>
    /// Played forward by HitBallOutOfPark, which does not return until this group has finished.
    /// </summary>
    public int ballExitTweenGroup = 512;
    public int exitTweenGroup = 499;
    public int showStoreCalloutTweenGroup = 51;
    public int hideStoreCalloutTweenGroup = 52;
    public int showFriendCalloutTweenGroup = 91;
    public int packCalloutTweenGroup = 71;
    public int skillsCalloutTweenGroup = 81;
    public int showLeagueCalloutTweenGroup = 61;
    public int leaguesTooltipTweenGroup = 101;
    public int earnGoldShowTweenGroup = 102;
    public int clubhouseTooltipTweenGroup = 105;
    public int playButtonShowTweenGroup = 1;
    public int notificationTweenGroup = 1003;
    
    private DateTime endDelta;
    /// <summary>
    /// Built on the first Init that finds a VIP user, then reused and re-initialised on later
    /// Inits.
    /// </summary>
    private VIPIndicator vipIndicator;
    private BackButtonHelper backButtonHelper;
    private GameObject fakeBackButton;

    /// <summary>
    /// Null until CreateClickListener runs, so every method that enables or disables buttons
    /// through it needs that call first.
    /// </summary>
    ClickListener c;

    public static MenuPanel Create()
    {
        return PanelHelper.Create<MenuPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }
	
    /// <summary>
    /// Calling this again replaces c, so later enable and disable calls reach only the newest
    /// listener. It needs backButtonHelper and fakeBackButton, which Awake sets, and Awake runs
    /// before any outside caller can reach this method.
    /// </summary>
    public ClickListener CreateClickListener()
    {
        c = new ClickListener();
        c.Attach(playGameButton);
        c.Attach(rosterButton);
        c.Attach(leaguesButton);
        c.Attach(storeButton);
        c.Attach(earnCreditsButton);
        c.Attach(softCurrencyButton);
        c.Attach(premiumCurrencyButton);
        c.Attach(settingsButton);
        c.Attach(xpProgressButton);
        c.Attach(fteStoreCloseButton);
        c.Attach(clubhouseButton);
        c.Attach(goalsButton);
        c.Attach(leaderboardsButton);
        c.Attach(achievementsButton);
        c.Attach(friendsButton);
        backButtonHelper.LinkButton(c, fakeBackButton);
        return c;
	}
    
    private void Awake()
    {
        // Created in Awake so it already exists when CreateClickListener links the placeholder
        // button to it.
        backButtonHelper = BackButtonHelper.Create(gameObject);
        
        // We don't have a back button on the menu - so we provide a placeholder to avoid linking messes
        fakeBackButton = new GameObject("ButtonBack");
        // Parenting the placeholder under the panel means Unity destroys it together with the
        // panel.
        fakeBackButton.transform.parent = transform;
    }
    
    void Start()
    {
        // Every later user update reruns the whole of Init through OnUserUpdate.
        UserLogic.OnUserUpdate += OnUserUpdate;
        
        // Have to delay this so that the user is updated first
        pitcherStartsAreaEntry.Init();
    }
    	
    /// <summary>
    /// Init can run many times, first from the caller and then on each user update. For that reason
    /// most steps set an object both on and off from current data instead of only switching it on.
    /// </summary>
    public void Init(User user)
    {
        teamName.text = user.team.name;
        	
        softCurrency.text = MathHelper.GetStringForCurrency(user.balance.basic);
        premiumCurrency.text = MathHelper.GetStringForCurrency(user.balance.premium);

        // The label text has just changed width, so the anchors are recomputed before the
        // colliders are resized.
        softCurrency.ResetAndUpdateAnchors();
        premiumCurrency.ResetAndUpdateAnchors();

        SetProgress(user);
        InitTrainingCardCount();
        InitLeaguesButtonState();
        InitClubhouseButtonState();
        InitLeaderboards();
        InitAchievements();
        
        // In a Unity coroutine, yield return 1 waits one frame. The resize therefore runs after
        // the anchor update above has taken effect.
        StartCoroutine(WaitAndResizeButtonColliders());
        CheckForLeagueCollects();
        CheckForClubhouseNotification();
        SetVIP();
        SetFriendNotification();
        PlayNotificationAnim();
    }

    private IEnumerator WaitAndResizeButtonColliders()
    {
        // Have to resize after the label anchors have been set
        yield return 1;
        // Fits each currency button's collider to its resized widget, so the tap area follows the
        // width of the new number.
        NGUITools.UpdateWidgetCollider(softCurrencyButton.gameObject, true);
        NGUITools.UpdateWidgetCollider(premiumCurrencyButton.gameObject, true);
    }

    
    /// <summary>
    /// The two helpers reuse the same playTween. Each one sets its own group and plays it straight
    /// away, so the earn-gold group is started first and the play-button group second.
    /// </summary>
    public void ShowButtons()
    {
        ShowEarnGoldButton();
        ShowPlayButton();
    }

    /// <summary>
    /// Hiding sets the main content panel's alpha to zero instead of deactivating it, while the
    /// flare, play button and ball lights are deactivated outright. Unhiding replays the enter
    /// group and re-enables every listener button, which also lifts any FTE lock, so c must already
    /// exist.
    /// </summary>
    public void HidePanel(Boolean hide)
    {
        flareParent.SetActive(!hide);
        mainContent.GetComponent<UIPanel>().alpha = hide ? 0 : 1;
        playGameButton.gameObject.SetActive(!hide);
        ballLights.SetActive(!hide);
        
        // this will ensure that the play button gets revived
        if (!hide)
        {
            playTween.tweenGroup = enterTweenGroup;
            playTween.Play(true);
            c.EnableAllButtons(true);
        }

        if (hide)
        {
            pitcherStartsAreaEntry.Hide();
        }
        else
        {
            pitcherStartsAreaEntry.Show();
        }
    }

    private void ShowEarnGoldButton()
    {
        earnCreditsButton.gameObject.SetActive(true);
        playTween.tweenGroup = earnGoldShowTweenGroup;
        playTween.Play(true);
    }
    
    private void ShowPlayButton()
    {
        playGameButton.gameObject.SetActive(true);
        playTween.tweenGroup = playButtonShowTweenGroup;
        playTween.Play(true);
    }
    
    /// <summary>
    /// Does nothing for users who are not VIP. For VIP users the indicator is built once and then
    /// re-initialised against vipStretchObject on every call.
    /// </summary>
    private void SetVIP()
    {
        if (!VIPLogic.IsVIP)
            return;
        
        if (vipIndicator == null)
            SetVIPIndicator();
        
        vipIndicator.Init(vipStretchObject);
    }
    
    private void SetVIPIndicator()
    {
        // The prefab must carry a VIPIndicator, because SetVIP calls Init on the result
        // immediately.
        GameObject flare = NGUITools.AddChild(vipLocator, vipIndicatorPrefab);
        vipIndicator = flare.GetComponent<VIPIndicator>();
    }
    
    /// <summary>
    /// While a collect is pending, the notification replaces the league logo. Otherwise
    /// ShowLeagueLogo can still hide the logo section when the session has no league member.
    /// </summary>
    private void CheckForLeagueCollects()
    {
        bool currentSeasonIsOver = ApplicationSession.Instance.leagueCollectAvailable;
        leagueNotifications.SetActive(currentSeasonIsOver);
        leagueLogoSection.SetActive(!currentSeasonIsOver);
        if (!currentSeasonIsOver)
            ShowLeagueLogo();
    }

    private void PlayNotificationAnim()
    {
        playTween.tweenGroup = notificationTweenGroup;
        playTween.Play(true);
    }

    private void ShowLeagueLogo()
    {
        var member = ApplicationSession.Instance.leagueMember;
        leagueLogoSection.SetActive(member != null);
        if (member == null)
            return;
        // Old logo children are destroyed before a logo for the current division is made, so
        // repeated Inits don't pile up entries. Unity's Destroy waits until the end of the frame,
        // so the old and new children exist together for that frame.
        foreach (Transform child in leagueLogoLocator.transform)
            Destroy(child.gameObject);
        LeagueLogoEntry.Create(member.division, leagueLogoLocator);
    }
    
    private void CheckForClubhouseNotification()
    {
        clubhouseNotifications.SetActive(ClubhouseLogic.ShowMenuNotification);
    }

    private void SetProgress(User user)
    {
        level.text = user.team.level.ToString();
        xpProgressLabel.text = UserLogic.LevelProgressString;
        // A UISlider value runs from 0 to 1, so the fraction maps straight onto the bar; for
        // example, 0.25 fills a quarter of it.
        progressSlider.value = UserLogic.LevelProgressFraction;
    }    
    
    /// <summary>
    /// A named method, unlike a lambda, can be removed again with -= in OnDestroy.
    /// </summary>
    private void OnUserUpdate(User user)
    {
        Init(user);
    }
    
    /// <summary>
    /// Only play and settings stay clickable, and the XP collider is turned off. Unlike the XxxFTE
    /// methods this does not call HideButtonsForFTE, so the play button stays shown while earn
    /// credits is hidden.
    /// </summary>
    public void FirstEntry()
    {
        List<UIButton> storeButtons = new List<UIButton>(){playGameButton, settingsButton};

        LockButtons(storeButtons, false);
        
        playTween.tweenGroup = 5; // make sure this is moving in - not out      
        playTween.Play (true);
        
        playFTE.SetActive(true);
        earnCreditsButton.gameObject.SetActive(false);
    }

    public void DelayPromos()
    {
        mainFTE.SetActive(true);

    }

    /// <summary>
    /// Leaves the store button and fteStoreCloseButton as the only clickable buttons, then shows
    /// the store callout and plays its group.
    /// </summary>
    public void ShowStoreCallout()
    {
        List<UIButton> storeButtons = new List<UIButton>(){storeButton, fteStoreCloseButton};
        LockButtons(storeButtons, false);

        HideButtonsForFTE();
        
        storeFTE.SetActive(true);
        
        playTween.tweenGroup = showStoreCalloutTweenGroup;
        playTween.Play (true);
    }
    
    /// <summary>
    /// With instant set, the hide tween is skipped and storeFTE is deactivated at once. Otherwise
    /// storeFTE is deactivated in OnHideStoreCalloutFinished once the tween ends, while UnlockUI
    /// runs immediately without waiting for the tween.
    /// </summary>
    public void HideStoreCallout(bool instant = false)
    {
        if ( instant )
        {
            storeFTE.SetActive(false);
            UnlockUI();
            return;
        }
        playTween.tweenGroup = hideStoreCalloutTweenGroup;
        EventDelegate.Add(playTween.onFinished, OnHideStoreCalloutFinished);
        playTween.Play (true);
        UnlockUI();
    }

    public void FriendsFTE()
    {
        List<UIButton> storeButtons = new List<UIButton>() { friendsButton };
        LockButtons(storeButtons, false);

        HideButtonsForFTE();

        friendsFTE.SetActive(true);

        playTween.tweenGroup = showFriendCalloutTweenGroup;
        playTween.Play(true);
    }

    public void EndFriendsFTE()
    {
        friendsFTE.SetActive(false);
        UnlockUI();
    }

    /// <summary>
    /// Unlike the other FTE starts, this one activates no callout object and plays no tween; only
    /// the lock and the hidden buttons mark the step.
    /// </summary>
    public void ClubhouseFTE()
    {
        List<UIButton> storeButtons = new List<UIButton>() { clubhouseButton };
        LockButtons(storeButtons, false);

        HideButtonsForFTE();
    }
    
    public void EndClubhouseFTE()
    {
        UnlockUI();
    }

    public void PackFTE()
    {
        List<UIButton> storeButtons = new List<UIButton>(){rosterButton};
        LockButtons(storeButtons, false);

        HideButtonsForFTE();
        
        packFTE.SetActive(true);

        playTween.tweenGroup = packCalloutTweenGroup;
        playTween.Play (true);
    }
    
    public void EndPackFTE()
    {
        packFTE.SetActive(false);
    }
    
    public void LeaguesFTE()
    {
        List<UIButton> storeButtons = new List<UIButton>(){leaguesButton};
        LockButtons(storeButtons, false);

        HideButtonsForFTE();
        
        leaguesFTE.SetActive(true);

        playTween.tweenGroup = showLeagueCalloutTweenGroup;
        playTween.Play (true);

        
    }
    public void EndLeaguesFTE()
    {
        leaguesFTE.SetActive(false);
        UnlockUI();
    }
    
    public void SkillsFTE()
    {
        List<UIButton> storeButtons = new List<UIButton>() { rosterButton };
        LockButtons(storeButtons, false);

        HideButtonsForFTE();
        
        skillsFTE.SetActive(true);

        playTween.tweenGroup = skillsCalloutTweenGroup;
        playTween.Play (true);
    }
    
    public void EndSkillsFTE()
    {
        skillsFTE.SetActive(false);

    }
    
    /// <summary>
    /// Shows its callout without playing a tween.
    /// </summary>
    public void AchievementFTE()
    {
        List<UIButton> storeButtons = new List<UIButton>() { achievementsButton };
        LockButtons(storeButtons, false);

        HideButtonsForFTE();
        
        achievementsFTE.SetActive(true);
    }
    
    public void EndAchievementFTE()
    {
        achievementsFTE.SetActive(false);
        UnlockUI();
    }

    /// <summary>
    /// Only plays the tooltip group; InitLeaguesButtonState already wrote the unlock level into the
    /// label during Init.
    /// </summary>
    public void LeaguesTooltip()
    {
        playTween.tweenGroup = leaguesTooltipTweenGroup;
        playTween.Play(true);
    }

    public void ClubhouseTooltip()
    {
        playTween.tweenGroup = clubhouseTooltipTweenGroup;
        playTween.Play(true);
    }

    /// <summary>
    /// Reverses LockButtons by re-enabling the XP collider and every listener button. It does not
    /// bring back the play or earn-credits buttons; ShowButtons does that.
    /// </summary>
    public void UnlockUI()
    {
        xpProgressButton.GetComponent<BoxCollider2D>().enabled = true;
        c.EnableAllButtons (true);
    }

    /// <summary>
    /// Exactly one of the two sections is active after this call.
    /// </summary>
    public void SetHiddenMenu()
    {
        bool showMenus = ApplicationLogic.ShowHiddenMenus;
        extendedMenusSection.SetActive(showMenus);
        extendedMenusHiddenSection.SetActive(!showMenus);
    }
    
    /// <summary>
    /// Shows the animated pip when show is true and the static pip otherwise, never both at once.
    /// </summary>
    public void ShowAchievementPip(bool show)
    {
        achievementPipAnimated.SetActive(show);
        achievementPipStatic.SetActive(!show);
    }

    public void SetFriendNotification()
    {
        friendNotification.SetActive(FriendLogic.HasAnyFriendAction);
    }

    /// <summary>
    /// Disables all listener buttons and leaves them disabled. Callers can yield on this coroutine
    /// to wait until the ball exit group has finished playing forward.
    /// </summary>
    public IEnumerator HitBallOutOfPark()
    {
        c.EnableAllButtons (false);
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, ballExitTweenGroup, AnimationOrTween.Direction.Forward));
    }
    
    /// <summary>
    /// Unity's bool test on a component is false when it is unassigned or destroyed, so the count
    /// is skipped in both cases.
    /// </summary>
    private void InitTrainingCardCount()
    {
        if(teamCardCount)
            teamCardCount.Init();
    }
    
    /// <summary>
    /// Sets the disabled state, and clears it if leagues become enabled on a later Init.
    /// </summary>
    private void InitLeaguesButtonState()
    {
        bool leaguesEnabled = UserLogic.LeaguesEnabled;
        leaguesDisabledObject.SetActive(!leaguesEnabled);
        if (!leaguesEnabled)
        {
            // Written only while leagues are locked, from the session settings.
            leaguesTooltipLevelLabel.text = ApplicationSession.Instance.settings.unlockLeaguesLevel.ToString();
        }
    }
    
    private void InitClubhouseButtonState()
    {
        // Follows the same pattern as the leagues check, using the clubhouse unlock level from the
        // session settings.
        bool clubhouseEnabled = ClubhouseLogic.IsClubhouseUnlocked;
        clubhouseDisabledObject.SetActive(!clubhouseEnabled);
        if (!clubhouseEnabled)
        {
            clubhouseTooltipLevelLabel.text = ApplicationSession.Instance.settings.clubhouseUnlockLevel.ToString();
        }
    }
    

    private void InitLeaderboards()
    {
        bool showLeaderboardNotification = ApplicationSession.Instance.leaderboardCollectAvailable;
        leaderboardNotification.SetActive(showLeaderboardNotification);
    }

    private void InitAchievements()
    {
        ShowAchievementPip(AchievementLogic.HasUncollectedAchievements);
    }

    /// <summary>
    /// Removing the handler from the static event stops a destroyed panel from still receiving user
    /// updates.
    /// </summary>
    void OnDestroy()
    {
        UserLogic.OnUserUpdate -= OnUserUpdate;
    }

    /// <summary>
    /// Only hides the two buttons; ShowButtons brings both back with their tweens.
    /// </summary>
    private void HideButtonsForFTE()
    {
        playGameButton.gameObject.SetActive(false);
        earnCreditsButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// The order matters: first every button is disabled, then the listed ones are re-enabled. Done
    /// the other way round, the listed buttons would end up disabled too. Every caller here passes
    /// false, so each lock also disables the XP button.
    /// </summary>
    private void LockButtons(List<UIButton> listOfActiveButtons, bool enableXp = false)
    {
        // The XP button is a GameObject rather than a UIButton, so it is switched through its
        // BoxCollider2D and not through the listener.
        xpProgressButton.GetComponent<BoxCollider2D>().enabled = enableXp;
        c.EnableAllButtons(false);

        List<UIButton> enabledButtons = new List<UIButton>(listOfActiveButtons);
        c.EnableButtonsInList(enabledButtons, true);
    }
    
    private void OnHideStoreCalloutFinished()
    {
        // The handler removes itself on its first call, so later tweens played on the shared
        // playTween won't deactivate storeFTE again.
        EventDelegate.Remove(playTween.onFinished, OnHideStoreCalloutFinished);
        storeFTE.SetActive(false);

    }

}
