/*
 * Runs the main menu: loads the MainMenu scene if needed, runs the intro flow, builds the menu
 * panel and then sends each menu click or incoming deep link to one child command at a time. The
 * child is held in activeCommand, and its OnComplete event brings control back to
 * HandleCommandComplete. That handler either ends the menu with a FlowResult (play game, logout)
 * or reruns the intro and returns home. Friend, achievement and balance indicators on the panel
 * are refreshed from server requests and session events, and first-time-experience callouts are
 * chosen in ShowAnFTE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;
using UnityEngine;

public class MainMenuCommand : TypedBaseCommand<MainMenuCommand>
{
    public enum MainMenuFlowResult
    {
        None,
        PlayGame,
        BattingTest,
        Logout,
        Quit
    }

    public enum MenuSelection
    {
        Home,
        QuickPlay
    }

    /// <summary>
    /// The single child command currently shown in place of the menu; null while the menu itself is
    /// on screen, which Update checks before offering to quit.
    /// </summary>
    private BaseCommand activeCommand;

    private MainMenuIntroCommand introCommand;
    private ConfirmationCommand confirmCommand;

    private ClubhouseFTEPanel clubhouseFTEPanel;

    private GameData gameData;
    private BackdropPanel backdropPanel;
    private MenuPanel menuPanel;
    private DeepLink deepLink;
    private MenuNavCommand.NavHandle navHandle;
    private ClickListener click;
    /// <summary>
    /// Handle of the running MenuClick coroutine, kept so it can be stopped in OnExit and so a
    /// second listener loop is not started alongside it.
    /// </summary>
    private Coroutine ListenForClick;

    public MainMenuFlowResult FlowResult { get; private set; }
    public GameData GameData { get { return gameData; } }

    /// <summary>
    /// Stores the deep link and backdrop before Run and registers a navigation handle with back,
    /// next and currency controls hidden and the streak timer visible; the same handle is
    /// registered again when a MainMenuDeepLink arrives and destroyed in OnExit.
    /// </summary>
    public static MainMenuCommand Create(BaseCommand parent, BackdropPanel backdropPanel, DeepLink deeplink)
    {
        MainMenuCommand cmd = Create(parent);
        cmd.deepLink = deeplink;
        cmd.backdropPanel = backdropPanel;
        //empty handle override
        cmd.navHandle = new MenuNavCommand.NavHandle();
        cmd.navHandle.creator = cmd.gameObject.name;
        cmd.navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
        cmd.navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
        cmd.navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
        cmd.navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
        cmd.navHandle.streakTimerState = MenuNavCommand.ObjectState.Visible;
        cmd.navHandle.creator = cmd.gameObject.name;
        MenuNavCommand.Instance.CreateHandle(cmd.navHandle);
        MenuNavCommand.Instance.SetVip();
        return cmd;
    }

    protected override void OnRun()
    {
        StartCoroutine(MainMenu());
    }

    /// <summary>
    /// Drops the intro command if one is held, then stores the link and dispatches it at once
    /// through CheckForAppDeepLink.
    /// </summary>
    public void InjectDeepLink(DeepLink deepLink)
    {
        if (introCommand != null) 
        {
            introCommand.Destroy();
        }
        this.deepLink = deepLink;
        CheckForAppDeepLink();
    }

    #region IEnumerators

    /// <summary>
    /// Each awaited coroutine finishes before the next starts, so by the time the deep link is
    /// checked and clicks are listened for, the menu panel exists and the achievement pip has been
    /// requested.
    /// </summary>
    private IEnumerator MainMenu()
    {
        //used to get back to main menu
        if (Application.loadedLevelName != "MainMenu")
        {
            AsyncOperation mainMenuLevel = Application.LoadLevelAsync("MainMenu");
            yield return mainMenuLevel;
        }

        UpgradeFTECheck();

        EventLogic.LogMainMenuEntered();
        yield return StartCoroutine(CheckForUnreadFriendFeeds());
        yield return StartCoroutine(IntroAndReturnHome());
        yield return StartCoroutine(AchievementProgressUpdate());
        // Subscribed only after the intro and return home, so the handler's call to menuPanel.Init
        // has a panel to work on; OnDestroy removes the handler.
        ApplicationSession.Instance.activeUser.OnBalanceResultUpdated += OnBalanceResultUpdate;
        CheckForAppDeepLink();

        // ReturnHome has already started listening by this point, so the guard in
        // StartListeningForClicks makes this call return early unless the loop was stopped.
        StartListeningForClicks();
    }

    private IEnumerator CheckForUnreadFriendFeeds()
    {
        // Skips the server check when friend activity is already known locally.
        if (FriendLogic.HasAnyFriendAction) yield break;

        CheckHasUnreadFriendFeedsRequest checkRequest = new CheckHasUnreadFriendFeedsRequest();
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, checkRequest, "Checking for new messages");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }
        FriendLogic.SetHasUnreadMessages(checkRequest.response.result.hasUnreadFriendFeeds);
        //if loading and cancel on friends request - then ui was unable to update
        //if returning to game without reloading, ui won't update - event after checking for message
        if (menuPanel != null) menuPanel.SetFriendNotification();
    }

    /// <summary>
    /// Used both on first entry and after every child command completes, so the pre-menu steps
    /// (purchases, daily login and the rest) are checked again on each return home.
    /// </summary>
    private IEnumerator IntroAndReturnHome()
    {
        introCommand = TypedBaseCommand<MainMenuIntroCommand>.Create(this);
        yield return StartCoroutine(introCommand.RunAndWait());
        introCommand.Destroy();
        // In a Unity coroutine a plain value such as 1 waits one frame before ReturnHome runs.
        yield return 1; //wait a frame
        ReturnHome();
    }

    /// <summary>
    /// Waits on the shared click listener, matches the target against each menu button and, on a
    /// match, plays the panel's exit animation and activates that button's command; the loop is not
    /// stopped while the child command runs.
    /// </summary>
    private IEnumerator MenuClick()
    {
        while (true)
        {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();

            if (clickTarget == menuPanel.playGameButton.gameObject)
            {
                EventLogic.LogMainMenuPlay();
                yield return StartCoroutine(FadePanelThenActivateCommand(H2HCommand.Create(this, null)));
            }

            //Teams selected
            if (clickTarget == menuPanel.rosterButton.gameObject)
            {
                //mark FTE stuff to stop future ftes
                menuPanel.EndPackFTE();
                menuPanel.EndSkillsFTE();
                menuPanel.UnlockUI();
                yield return StartCoroutine(FadePanelThenActivateCommand(TeamManagementCommand.Create(this)));
            }

            // Leagues open only when enabled for the user; otherwise a tooltip is shown and the
            // menu stays.
            if (clickTarget == menuPanel.leaguesButton.gameObject)
            {
                if (UserLogic.LeaguesEnabled)
                {
                    MarkLeagueFTE();
                    yield return StartCoroutine(FadePanelThenActivateCommand(LeaguesCommand.Create(this)));
                }
                else
                {
                    menuPanel.LeaguesTooltip();
                }
            }

            if (clickTarget == menuPanel.clubhouseButton.gameObject)
            {
                if (ClubhouseLogic.IsClubhouseUnlocked)
                {
                    // clubhouseFTEPanel is set only by ShowClubhouseUnlock; its closing animation
                    // finishes before the clubhouse command is activated.
                    if (clubhouseFTEPanel != null)
                    {
                        yield return StartCoroutine(clubhouseFTEPanel.EndMainMenuUnlock());
                        menuPanel.EndClubhouseFTE();
                        clubhouseFTEPanel.Destroy();
                    }
                    yield return StartCoroutine(FadePanelThenActivateCommand(ClubhouseCommand.Create(this)));
                }
                else
                {
                    menuPanel.ClubhouseTooltip();
                }
            }

            //Store Selected
            if (clickTarget == menuPanel.storeButton.gameObject)
            {
                // Passing true hides the store callout instantly, since the menu is about to
                // animate away.
                MarkStoreFTE(true);
                yield return StartCoroutine(FadePanelThenActivateCommand(StoreCommand.Create(this, null)));
            }

            if (clickTarget == menuPanel.goalsButton.gameObject)
            {
                yield return StartCoroutine(FadePanelThenActivateCommand(ProgressCommand.Create(this)));
            }

            if (clickTarget == menuPanel.leaderboardsButton.gameObject)
            {
                yield return StartCoroutine(FadePanelThenActivateCommand(LeaderboardCommand.Create(this)));
            }

            if (clickTarget == menuPanel.achievementsButton.gameObject)
            {
                menuPanel.EndAchievementFTE();
                yield return StartCoroutine(FadePanelThenActivateCommand(AchievementCommand.Create(this)));
            }

            if (clickTarget == menuPanel.friendsButton.gameObject)
            {
                MarkFriendsFTE();
                yield return StartCoroutine(FadePanelThenActivateCommand(FriendsCommand.Create(this)));
            }

            if (clickTarget == menuPanel.softCurrencyButton.gameObject)
            {
                yield return StartCoroutine(FadePanelThenActivateCommand(PurchaseBasicCurrencyCommand.Create(this)));
            }

            if (clickTarget == menuPanel.premiumCurrencyButton.gameObject)
            {
                yield return StartCoroutine(FadePanelThenActivateCommand(CreditPurchaseCommand.Create(this)));
            }

            if (clickTarget == menuPanel.xpProgressButton.gameObject)
            {
                yield return StartCoroutine(FadePanelThenActivateCommand(LevelRewardCommand.Create(this))); ;
            }

            if (clickTarget == menuPanel.fteStoreCloseButton.gameObject)
            {
                MarkStoreFTE();
            }

            if (clickTarget == menuPanel.fteStoreCloseButton.gameObject)
            {
                MarkStoreFTE();
            }

            if (clickTarget == menuPanel.earnCreditsButton.gameObject)
            {
                yield return StartCoroutine(FadePanelThenActivateCommand(EarnCreditsCommand.Create(this)));
            }

            if (clickTarget == menuPanel.settingsButton.gameObject)
            {
                yield return StartCoroutine(FadePanelThenActivateCommand(OptionsCommand.Create(this, backdropPanel)));
            }

            // Clears clicks that piled up during the fade or while the child command ran, so they
            // are not acted on when the loop waits again.
            click.PopAll();
        }
    }

    /// <summary>
    /// Called once during MainMenu, after the menu panel exists, and again after team management
    /// completes; on a failed request the pip is left unchanged.
    /// </summary>
    private IEnumerator AchievementProgressUpdate()
    {
        HasUncollectedAchievementsRequest uncollectedRequest = new HasUncollectedAchievementsRequest();
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, uncollectedRequest, "Checking for Achievement Progress");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }
        menuPanel.ShowAchievementPip(uncollectedRequest.response.result.hasUncollectedAchievements);
    }

    /// <summary>
    /// The panel animation finishes before the command starts, so the command's UI does not appear
    /// under the departing menu.
    /// </summary>
    private IEnumerator FadePanelThenActivateCommand(BaseCommand command)
    {
        yield return StartCoroutine(menuPanel.HitBallOutOfPark());
        ActivateCommand(command);
    }

    /// <summary>
    /// The unlock FTE is recorded only after its animation has played through.
    /// </summary>
    private IEnumerator ShowClubhouseUnlock()
    {
        menuPanel.ClubhouseFTE();
        clubhouseFTEPanel = ClubhouseFTEPanel.Create();
        yield return StartCoroutine(clubhouseFTEPanel.ShowMainMenuUnlock());
        ClubhouseLogic.RecordUnlockFTE();
    }

    #endregion

    /// <summary>
    /// Only a Yes answer ends the menu with FlowResult Quit; any other answer leaves the menu
    /// running.
    /// </summary>
    private IEnumerator ConfirmAppExit()
    {
        confirmCommand = ConfirmationCommand.Create(this,
            ConfirmationPanel.ConfirmationType.Choice, null,
            StringTable.GetExpandedString("platform.ExitAppMessage"),
            StringTable.GetExpandedString("platform.ExitAppTitle"));

        yield return StartCoroutine(confirmCommand.RunAndWait());
        confirmCommand.Destroy();

        if (confirmCommand.Result == ConfirmationCommand.ConfirmationResult.Yes)
        {
            FlowResult = MainMenuFlowResult.Quit;
            Exit();
        }
    }

    #region ClickLogic

    /// <summary>
    /// The click listener is created once from the panel and reused on every later return home.
    /// </summary>
    private void StartListeningForClicks()
    {
        // already listening
        if (ListenForClick != null)
        {
            return;
        }

        if (click == null)
        {
            click = menuPanel.CreateClickListener();
        }
        ListenForClick = StartCoroutine(MenuClick());
    }

    /// <summary>
    /// Stops the loop but keeps the listener, so a later StartListeningForClicks reuses it.
    /// </summary>
    private void StopListeningForMenuClicks()
    {
        // not listening
        if (ListenForClick == null)
        {
            return;
        }
        StopCoroutine(ListenForClick);
        ListenForClick = null;
    }

    #endregion

    #region event handling

    /// <summary>
    /// Re-initialising the panel redraws it from the active user, which carries the updated
    /// balance.
    /// </summary>
    private void OnBalanceResultUpdate(BalanceResult balance)
    {
        menuPanel.Init(ApplicationSession.Instance.activeUser);
    }

    #endregion

    /// <summary>
    /// Do some extra set up for the Combine FTE if necessary
    /// </summary>
    private void UpgradeFTECheck()
    {
        // Runs once per player: combineFTEUserCheck marks the check as done, and
        // existingUsersCombineFTE records whether the team was already past level 1, so level 3
        // gives true and level 1 gives false.
        if (!StoryProgressHelper.GetBool(StoryProgressKeys.combineFTEUserCheck))
        {
            StoryProgressHelper.SetBool(StoryProgressKeys.existingUsersCombineFTE, ApplicationSession.Instance.activeUser.team.level > 1);
            StoryProgressHelper.SetBool(StoryProgressKeys.combineFTEUserCheck, true);
        }
    }

    #region internal logic

    private void ReturnHome()
    {
        // Frees assets left from the child command just closed before the menu panel is shown
        // again.
        Resources.UnloadUnusedAssets();
        CreateAndInitMenuPanel();
        ShowAnFTE();
    }

    /// <summary>
    /// The panel is created once and kept; later calls only refresh it from the active user, show
    /// its buttons and unhide it.
    /// </summary>
    private void CreateAndInitMenuPanel()
    {
        if (menuPanel == null)
        {
            menuPanel = MenuPanel.Create();
        }
        menuPanel.Init(ApplicationSession.Instance.activeUser);
        menuPanel.ShowButtons();
        StartListeningForClicks();
        menuPanel.HidePanel(false);
    }

    /// <summary>
    /// Each link is used once: deepLink is set to null at the end, so a later call with no new link
    /// does nothing.
    /// </summary>
    private void CheckForAppDeepLink()
    {
        if (deepLink == null)
        {
            return;
        }

        if (deepLink is MainMenuDeepLink)
        {
            // The active command is unsubscribed first so its Exit and Destroy do not reach
            // HandleCommandComplete, which would start a second IntroAndReturnHome next to the one
            // started below.
            if (activeCommand != null)
            {
                activeCommand.OnComplete -= HandleCommandComplete;
                activeCommand.Exit();
                activeCommand.Destroy();
            }
            // Registers this command's navigation handle again before returning home.
            MenuNavCommand.Instance.CreateHandle(navHandle);
            StartCoroutine(IntroAndReturnHome());
        }
        else if (deepLink is WeeklyRewardDeepLink)
        {
            ActivateCommand(ProgressCommand.Create(this));
        }
        else if (deepLink is LeaderboardDeepLink)
        {
            LeaderboardDeepLink leaderboardforward = deepLink as LeaderboardDeepLink;
            // An open leaderboard is redirected in place instead of being destroyed and recreated;
            // store and team management links below are handled the same way.
            if (activeCommand is LeaderboardCommand)
            {
                (activeCommand as LeaderboardCommand).SwitchToDeepLink(leaderboardforward);
            }
            else 
            {
                ActivateCommand(LeaderboardCommand.Create(this, leaderboardforward));
            }
        }
        else if (deepLink is StoreDeepLink)
        {
            StoreDeepLink storeDeepLink = deepLink as StoreDeepLink;
            if (activeCommand is StoreCommand)
            {
                (activeCommand as StoreCommand).SwitchToDeepLink(storeDeepLink);
            }
            else
            {
                ActivateCommand(StoreCommand.Create(this, storeDeepLink));
            }
        }
        else if (deepLink is PlayGameDeepLink)
        {
            PlayGameDeepLink playGameDeepLink = deepLink as PlayGameDeepLink;
            ActivateCommand(H2HCommand.Create(this, playGameDeepLink));
        }
        else if (deepLink is LeaguesDeepLink)
        {
            LeaguesDeepLink leaguesDeepLink = deepLink as LeaguesDeepLink;
            ActivateCommand(LeaguesCommand.Create(this, leaguesDeepLink));
        }
        else if (deepLink is FriendsDeepLink)
        {
            ActivateCommand(FriendsCommand.Create(this));
        }
        else if (deepLink is ClubhouseDeepLink)
        {
            ActivateCommand(ClubhouseCommand.Create(this));
        }
        else // default to team management
        {
            // Any link type not matched above goes to team management with the link passed
            // through.
            if (activeCommand is TeamManagementCommand)
            {
                (activeCommand as TeamManagementCommand).SwitchToDeepLink(this.deepLink);
            }
            else
            {
                ActivateCommand(TeamManagementCommand.Create(this, deepLink));
            }
        }
        deepLink = null;
    }

    /// <summary>
    /// Only one child runs at a time: any previous one is unsubscribed and destroyed without going
    /// through HandleCommandComplete, then the menu panel is hidden and the new command runs with
    /// its completion routed back here.
    /// </summary>
    private void ActivateCommand(BaseCommand command)
    {
        if (activeCommand != null)
        {
            activeCommand.OnComplete -= HandleCommandComplete;
            activeCommand.Destroy();
        }

        if (menuPanel != null)
        {
            menuPanel.HidePanel(true);
        }

        command.OnComplete += HandleCommandComplete;
        command.Run();

        // keep track of command as we need to tell it to exit via inject.
        activeCommand = command;
    }

    /// <summary>
    /// Runs when a child finishes: the child is destroyed and cleared first, then a played game or
    /// a logout ends the menu, and every other result refreshes indicators as needed and goes back
    /// through the intro to home.
    /// </summary>
    private void HandleCommandComplete(BaseCommand command)
    {
        command.OnComplete -= HandleCommandComplete;
        command.Destroy();
        activeCommand = null;

        if (command is H2HCommand)
        {
            H2HCommand h2hCommand = command as H2HCommand;
            // Any other H2H result falls through to the shared return-home path at the end.
            if (h2hCommand.result == H2HCommand.Result.PlayGame)
            {
                FlowResult = MainMenuFlowResult.PlayGame;           
                gameData = h2hCommand.gameData;
                Exit();
                // We don't have any need to go out to menu when the user quits early.
                return;
            }
        }

        else if (command is OptionsCommand)
        {
            OptionsCommand optCommand = command as OptionsCommand;
            if (optCommand.result == OptionsCommand.Result.Logout)
            {
                FlowResult = MainMenuFlowResult.Logout;
                Exit();
                return;
            }
        }

        //update Achievement Pip after completing Achievment Command
        if (command is AchievementCommand && menuPanel != null)
        {
            menuPanel.ShowAchievementPip(AchievementLogic.HasUncollectedAchievements);
        }

        //update Achievement pip after making any team changes
        if (command is TeamManagementCommand)
        {
            // Unlike the achievement case above, this asks the server through a request rather
            // than reading local state.
            StartCoroutine(AchievementProgressUpdate());
        }

        //update friend notification after returning from friends command
        if (command is FriendsCommand && menuPanel != null)
        {
            menuPanel.SetFriendNotification();
        }

        StartCoroutine(IntroAndReturnHome());
    }

    #endregion

    #region FTE

    /// <summary>
    /// Shows at most one FTE from a fixed priority list: first entry, packs, store, leagues,
    /// skills, then clubhouse; only when none of those apply can the achievements and friends
    /// prompts both show together. For example, a team with no games played gets FirstEntry and
    /// nothing else.
    /// </summary>
    private void ShowAnFTE()
    {
        Baseball.DAO.Results.TeamResult team = ApplicationSession.Instance.activeUser.team;

        menuPanel.SetHiddenMenu();
        
        //Base Newbie
        if (team.stats.gamesPlayed == 0)
        {
            menuPanel.FirstEntry();
        }
        //pack ftes
        else if (FTELogic.ShowPackFTE)
        {
            menuPanel.PackFTE();
        }
        //store fte
        else if (ShowStoreFTE)
        {
            StoreFTE();
        }
        // Leagues FTE
        else if (!StoryProgressHelper.HasKey(StoryProgressKeys.UnlockedLeaguesFTE) && UserLogic.LeaguesEnabled)
        {
            menuPanel.LeaguesFTE();
        }
        //level up skills fte
        else if (SkillsLogic.ShouldShowSkillsFTE)
        {
            SkillsLogic.RecordFTEStart();
            menuPanel.SkillsFTE();
        }
        else if (ClubhouseLogic.HasSeenUnlockFTE)
        {
            StartCoroutine(ShowClubhouseUnlock());
        }
        else
        {
            //achieve promp
            if (AchievementLogic.ShowAchievementsFTE)
            {
                ShowAchievementFTE();
            }
            //friends prompt
            if (FriendLogic.ShouldShowFriendsFTE)
            {
                ShowFriendsFTE();
            }
        }
    }

    /// <summary>
    /// True only while the store FTE is unseen and the basic balance covers the cheapest
    /// basic-currency pack plus the configured buffer; for example, a cheapest pack of 500 and a
    /// buffer of 100 need a balance of at least 600, so 599 gives false.
    /// </summary>
    private bool ShowStoreFTE
    {
        get
        {
            // if store fte already show, no dice, break!!
            if (StoryProgressHelper.HasKey(StoryProgressKeys.SeenStoreFTE))
                return false;

            List<VirtualGoodResult> packDefs = ApplicationSession.Instance.packDefs;
            int packPrice = packDefs.Where(pack => pack.currency == CurrencyType.Basic).Min(pack => pack.price);
            bool shouldShowFTE = ApplicationSession.Instance.activeUser.balance.basic >= packPrice + FTEConfig.Instance.storeFTEPriceBuffer;

            if (!shouldShowFTE)
                return false;

            return true;
        }
    }

    private void StoreFTE()
    {
        menuPanel.ShowStoreCallout();
    }

    /// <summary>
    /// Marks the store FTE as seen on the first call only; later checks test the key's presence,
    /// not its value, so repeated calls do nothing.
    /// </summary>
    private void MarkStoreFTE(bool closeInstantly = false)
    {
        if (!StoryProgressHelper.HasKey(StoryProgressKeys.SeenStoreFTE))
        {
            menuPanel.HideStoreCallout(closeInstantly);
            StoryProgressHelper.SetInt(StoryProgressKeys.SeenStoreFTE, 1);
        }
    }

    /// <summary>
    /// Same once-only pattern for leagues; ShowAnFTE stops offering the leagues FTE once this key
    /// exists.
    /// </summary>
    private void MarkLeagueFTE()
    {
        if (!StoryProgressHelper.HasKey(StoryProgressKeys.UnlockedLeaguesFTE))
        {
            StoryProgressHelper.SetInt(StoryProgressKeys.UnlockedLeaguesFTE, 1);
            menuPanel.EndLeaguesFTE();
        }
    }

    /// <summary>
    /// Same once-only pattern for the friends FTE, keyed on firstPendingFriend.
    /// </summary>
    private void MarkFriendsFTE()
    {
        if (!StoryProgressHelper.HasKey(StoryProgressKeys.firstPendingFriend))
        {
            StoryProgressHelper.SetInt(StoryProgressKeys.firstPendingFriend, 1);
            menuPanel.EndFriendsFTE();
        }
    }

    private void ShowAchievementFTE()
    {
        menuPanel.AchievementFTE();
    }

    private void ShowFriendsFTE()
    {
        menuPanel.FriendsFTE();
    }
    #endregion

    /// <summary>
    /// Stops the click loop first so no button can start a child command once the menu is exiting.
    /// </summary>
    protected override void OnExit()
    {
        StopListeningForMenuClicks();
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    protected override void OnDestroy()
    {
        if (menuPanel != null)
        {
            menuPanel.Destroy();
        }

        // The session or its user may already be gone at teardown, so the unsubscribe is guarded.
        if (ApplicationSession.Instance != null && ApplicationSession.Instance.activeUser != null)
        {
            ApplicationSession.Instance.activeUser.OnBalanceResultUpdated -= OnBalanceResultUpdate;
        }
    }

    #region Back Button

    /// <summary>
    /// The back button offers the exit prompt only from the bare menu, when no child command or
    /// confirmation is held.
    /// </summary>
    private void Update()
    {
        if (NavigationButtonHelper.IsBackButtonPressed && activeCommand == null && confirmCommand == null)
        {
            NavigationButtonHelper.BackButtonPressed();
            StartCoroutine(ConfirmAppExit());
        }
    }

    #endregion

    #region Debug

    /// <summary>
    /// Leaves the menu for the batting test (the debug panel's batting test button).
    /// </summary>
    public void RunBattingTest()
    {
        FlowResult = MainMenuFlowResult.BattingTest;
        Exit();
    }

    /// <summary>
    /// Writes messages as warnings with a fixed prefix.
    /// </summary>
    void Log(string message)
    {
        Debug.LogWarning("MAIMMENUCOMMAND : " + message);
    }

    #endregion

    /// <summary>
    /// On resume from a pause the unread friend check runs again, so messages that arrived
    /// meanwhile are picked up.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (!isPaused)
        {
            StartCoroutine(CheckForUnreadFriendFeeds());
        }
    }
}
