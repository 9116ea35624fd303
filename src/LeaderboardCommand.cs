/*
 * Runs the leaderboard screen: it fetches the current leaderboard event, collects any unclaimed
 * rewards, then shows one statistic's entries at a time and reacts to clicks. Leaderboard drives
 * the flow. The left and right toggle handlers, the deep link and SwitchToDeepLink all set
 * statistic or timeWindow and start MakeLeaderboardRequest, which fills the shared
 * leaderboardsPanel. lbDataResult from the event fetch is reused by every later request. navHandle
 * is created in OnRun, swapped while rewards are collected and destroyed in OnExit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Baseball.DAO.Results;
using P31.RestKit;

public class LeaderboardCommand : TypedBaseCommand<LeaderboardCommand>
{
    /// <summary>
    /// Page size passed as numEntries on every entries request.
    /// </summary>
    const int MAX_NUM_ENTRIES = 50;

    LeaderboardsPanel leaderboardsPanel;
    GetLeaderboardEntriesRequest leaderboardsRequest;
    LeaderboardDataResult lbDataResult;
    LeaderboardEntryResult userResult;
    /// <summary>
    /// Daily unless a deep link sets another window; it is passed to the panel on each Init.
    /// </summary>
    TimeWindow timeWindow = TimeWindow.Daily;
    /// <summary>
    /// The statistic currently shown. The toggle handlers compare against it, so picking the tab
    /// already shown sends no new request.
    /// </summary>
    LeaderboardStatistic statistic;
    /// <summary>
    /// Nothing in this class assigns it, so requests start at index 0.
    /// </summary>
    int startingIndex;
    LeaderboardDeepLink deepLink;
    /// <summary>
    /// Non-null only while ShowTeamInfo runs, which lets the back button close the team view
    /// instead of the leaderboard.
    /// </summary>
    OpponentTeamCommand opponentTeamCommand;

    MenuNavCommand.NavHandle navHandle;

	public LeaderboardCommand()
    {
    }

    public static LeaderboardCommand Create(BaseCommand parent, LeaderboardDeepLink deeplink)
    {
        var cmd = TypedBaseCommand<LeaderboardCommand>.Create(parent);
        cmd.deepLink = deeplink;
        return cmd;
    }

    protected override void OnRun()
    {
        CreateHandle();
        StartCoroutine(Leaderboard());
    }

    IEnumerator Leaderboard()
    {
        // get leaderboard events
        yield return StartCoroutine(GetLeaderboardEvents());

        // leave the command if there's no leaderboard (aka rollover)
        if (lbDataResult == null)
        {
            // confirmation panel
            string message = StringTable.GetExpandedString("leaderboard.rollOver");
            string title = StringTable.GetExpandedString("leaderboard.rollOverTitle");

            // lbDataResult stays null both when the fetch fails and when it succeeds with a null
            // result; either way a single confirmation is shown and the player is sent to the main
            // menu.
            var confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm, null, message, title, null, false);
            yield return StartCoroutine(confirmCommand.RunAndWait());
            confirmCommand.Destroy();

            // leave leaderboard on button press
            BackToMainMenu();
            yield break;
        }

        // create panel
        CreatePanel();

        // show rewards
        if (lbDataResult.uncollectedRewards.Count > 0)
        {
            // Runs before any entries are loaded; the panel stays hidden until the weekly winners
            // flow ends.
            yield return StartCoroutine(ShowRewardsToCollect());
        }

        // wait a frame
        yield return 1;

        // Selecting a sub-board here issues the first entries request.
        CheckForDeepLink();
        AddEventDelegates();

        var click = leaderboardsPanel.CreateClicklistener();
        // The loop has no exit condition of its own; leaving goes through Exit on ButtonClose or
        // through the back button.
        while (true)
        {
            yield return StartCoroutine(click);
            var clickedObject = click.Pop();

            switch (clickedObject.name)
            {
                case "ButtonSwitch":
                    leaderboardsPanel.TogglePanels();               
                    break;
                case "ButtonClose":
                    Exit();
                    break;
                case "TeamInfo":
                    // The parent LeaderboardEntry supplies the row's result; a null Entry shows
                    // the player's own team.
                    var entry = clickedObject.GetComponentInParent<LeaderboardEntry>();
                    yield return StartCoroutine(ShowTeamInfo(entry.Entry));
                    break;
            }
            
        }
    }

	/// <summary>
	/// Changes the window and statistic and reloads entries without calling TabLeft or TabRight.
	/// </summary>
	public void SwitchToDeepLink(LeaderboardDeepLink deepLink)
	{
		timeWindow = deepLink.time;
		statistic = deepLink.stat;
		StartCoroutine(MakeLeaderboardRequest());
	}

    void OnRightSubBoard()
    {
        // Acts only when the right toggle is on and its statistic differs from the shown one, so a
        // toggle's off change and repeat selections do nothing.
        if (leaderboardsPanel.rightBoard.toggle.value && statistic != leaderboardsPanel.rightBoard.statistic)
        {
            leaderboardsPanel.TabRight();
            statistic = leaderboardsPanel.rightBoard.statistic;
            StartCoroutine(MakeLeaderboardRequest());
        }
    }

    void CreatePanel()
    {
        leaderboardsPanel = LeaderboardsPanel.Create();
        leaderboardsPanel.SetLeaderboardStatistics(lbDataResult.currentEvent);
    }

    void CheckForDeepLink()
    {
        if (deepLink != null)
        {
            timeWindow = deepLink.time;

            // A deep link with no statistic, or with the left board's statistic, opens the left
            // board; any other statistic goes to the right board.
            if (deepLink.stat == LeaderboardStatistic.None || deepLink.stat == leaderboardsPanel.leftBoard.statistic)
                OnLeftSubBoard();
            else
                OnRightSubBoard();
        }
        else
            OnLeftSubBoard();
    }

    void AddEventDelegates()
    {
        EventDelegate.Add(leaderboardsPanel.rightBoard.toggle.onChange, OnRightSubBoard);
        EventDelegate.Add(leaderboardsPanel.leftBoard.toggle.onChange, OnLeftSubBoard);
    }

    void OnLeftSubBoard()
    {      
        if (leaderboardsPanel.leftBoard.toggle.value && statistic != leaderboardsPanel.leftBoard.statistic)
        {
            leaderboardsPanel.TabLeft();
            statistic = leaderboardsPanel.leftBoard.statistic;
            StartCoroutine(MakeLeaderboardRequest());
        }
    }

    void OnBackButton()
    {
        if (opponentTeamCommand != null)
        {
            opponentTeamCommand.Exit();
            return;
        }

        BackToMainMenu();
    }

    IEnumerator ShowTeamInfo(LeaderboardEntryResult entryResult)
    {
        leaderboardsPanel.Hide(true);

        // A null entry falls back to the team id of ApplicationSession's active user.
        long teamId = (entryResult != null) ? entryResult.teamId : ApplicationSession.Instance.activeUser.team.id;
        
        opponentTeamCommand = OpponentTeamCommand.Create(this, teamId, OpponentTeamCommand.AllPermissions);
        yield return StartCoroutine(opponentTeamCommand.RunAndWait());
        opponentTeamCommand.Destroy();
        opponentTeamCommand = null;
        
        leaderboardsPanel.Hide(false);
    }

    IEnumerator GetLeaderboardEvents()
    {
        var lbDataRequest = new GetLeaderboardDataRequest();
        var erc = ExecuteRequestCommand.Create(this, lbDataRequest, "Getting Leaderboard Events");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        // On failure lbDataResult keeps its previous value, which is null on the first call.
        if (erc.result == ExecuteRequestCommand.Result.Success)
        {
            lbDataResult = lbDataRequest.response.result;
        }
    }
        
    IEnumerator ShowRewardsToCollect()
    {
        yield return 1;

        leaderboardsPanel.Hide(true);

        // disable back button
        navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);

        LeaderboardEventUncollectedRewardResult secondReward = null;
        LeaderboardEventUncollectedRewardResult firstReward = null;
        List<CollectLeaderboardEventRewardResult> results = new List<CollectLeaderboardEventRewardResult>();
        // Defaults to now and changes only if at least one uncollected reward is visited.
        DateTime weekStartTime = DateTime.UtcNow;
        // Collects rewards in list order and stops once two collections have succeeded; a failed
        // one is skipped but still sets weekStartTime. Example: A fails, B and C succeed, so
        // firstReward is B and secondReward is C. The loop breaks on D before touching it, which
        // leaves weekStartTime at C's StartsOn.
        foreach (var result in lbDataResult.uncollectedRewards)
        {
            if (secondReward != null && firstReward != null)
                break;
            
            // collect rewards for that event
            weekStartTime = result.StartsOn;
            var collectRequest = new CollectLeaderboardRewardsRequest();
            collectRequest.args.participantId = result.participantId;

            var erc = ExecuteRequestCommand.Create(this, collectRequest, "COLLECTING REWARDS");
            yield return StartCoroutine(erc.RunAndWait());
            erc.Destroy();

            if (erc.result != ExecuteRequestCommand.Result.Success)
            {
                // don't load on failure
            }
            else
            {
                // turn off globe indicator
                ApplicationSession.Instance.leaderboardCollectAvailable = false;

                // only show the top 2 results
                if (firstReward == null)
                    firstReward = result;
                else
                    secondReward = result;

                // collect the results in a list
                results.Add(collectRequest.response.result);
            }
        }

        // display winners
        var winnersCommand = TypedBaseCommand<LeaderboardWeeklyWinnersCommand>.Create(this);
        winnersCommand.Init(firstReward, secondReward, results, weekStartTime);
        yield return StartCoroutine(winnersCommand.RunAndWait());
        winnersCommand.Destroy();

        // enable back button
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);

        leaderboardsPanel.Hide(false);
    }

    IEnumerator MakeLeaderboardRequest()
    {
        // create request with args
        var leaderboardsRequest = new GetLeaderboardEntriesRequest();
        leaderboardsRequest.args.stat = statistic;
        leaderboardsRequest.args.startingIndex = startingIndex;
        leaderboardsRequest.args.numEntries = MAX_NUM_ENTRIES;

        var erc = ExecuteRequestCommand.Create(this, leaderboardsRequest, "Getting Leaderboards");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        // A failed entries request leaves the leaderboard entirely.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            BackToMainMenu();
            yield break;
        }

        // if nothing exists, create leaderboards panel
        if (leaderboardsPanel == null)
        {
            leaderboardsPanel = LeaderboardsPanel.Create();
        }

        userResult = null;
        
        if (leaderboardsRequest.response.result != null)
        {
            // find entry results for the user team
            userResult = leaderboardsRequest.response.result.entries.Find(u => u.teamId == ApplicationSession.Instance.activeUser.team.id);
        }

        // init the panel given the results
        leaderboardsPanel.Init(lbDataResult, leaderboardsRequest.response.result, userResult, timeWindow, statistic);
        // Rewards are built in a separate coroutine that this request does not wait for.
        StartCoroutine(leaderboardsPanel.CreateRewards(lbDataResult, userResult, statistic));
    }

	//typical initial navHandle
	private void CreateHandle()
	{
		// Back-only navigation with the streak timer, with back presses routed to OnBackButton.
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;
		navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
		navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
		
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

    /// <summary>
    /// Exits first, then interjects a MainMenuDeepLink so the main menu replaces this screen.
    /// </summary>
    private void BackToMainMenu()
    {
        // leave leaderboard command
        Exit();

        // show main menu
        ApplicationCommand.instance.MenuDeeplinkInterject(new MainMenuDeepLink());
    }

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		base.OnExit();
	}

    /// <summary>
    /// Toggle delegates are removed before the panel is destroyed, so its toggles no longer call
    /// into this command.
    /// </summary>
    protected override void OnDestroy()
    {        
        if (leaderboardsPanel != null)
        {
            EventDelegate.Remove(leaderboardsPanel.rightBoard.toggle.onChange, OnRightSubBoard);
            EventDelegate.Remove(leaderboardsPanel.leftBoard.toggle.onChange, OnLeftSubBoard);

            leaderboardsPanel.Destroy();
        }
    }
}
