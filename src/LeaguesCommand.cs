/*
 * Runs the leagues screen. It fetches league data, collects one pending weekly reward and plays
 * the winners flow, then builds the leagues panel and handles clicks in a loop that never ends on
 * its own; leaving goes through the back handler. If the response has no event or no group, an
 * empty state is shown instead. Team info and the all-leagues progress view run as child commands
 * that hide the panel while open, and their fields route the back button to them first. Tab
 * changes toggle the streak timer on the menu nav handle.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Baseball.DAO.League;

public class LeaguesCommand : TypedBaseCommand<LeaguesCommand>
{
	private MenuNavCommand.NavHandle navHandle;
	private LeaguesPanel leaguesPanel;
	private LeagueDataResult leagueData;
	/// <summary>
	/// This and progressCommand are non-null only while their child view runs; OnBackButton checks
	/// them to decide what back closes.
	/// </summary>
	private OpponentTeamCommand opponentTeamCommand;
	private LeaguesProgressCommand progressCommand;
	/// <summary>
	/// Set by WeeklyWinners when last week's division differs from the current one. It opens the
	/// all-leagues view at start and is cleared once ShowAllLeagues has passed the change on.
	/// </summary>
	private bool startInAllLeagues = false;
	/// <summary>
	/// True only in the empty state, where back exits instead of trying to return to the dashboard
	/// tab.
	/// </summary>
	private bool noLeaguesActive = false;
	private LeaguesDeepLink deepLink;

	/// <summary>
	/// The deep link may be null; Leagues only checks it for the revenge games state.
	/// </summary>
	public static LeaguesCommand Create(BaseCommand parent, LeaguesDeepLink deeplink)
	{
		LeaguesCommand command = Create(parent);
		command.deepLink = deeplink;
		return command;
	}

	protected override void OnRun()
	{
		StartCoroutine(Leagues());
	}

	private IEnumerator Leagues()
	{
		yield return StartCoroutine(GetLeagueData());
		if (leagueData == null)
			yield break;
		// Runs before the panel exists, so the winners and reward screens play first and may set
		// startInAllLeagues.
		yield return StartCoroutine(WeeklyWinners());
		
		leaguesPanel = LeaguesPanel.Create(leagueData);

		// Everything below needs a group: ShowAllLeagues and LeaguesProgressCommand.Create read
		// leagueData.group.division, and this branch keeps them from running without one.
		if (leagueData.leagueEvent == null || leagueData.group == null)
		{
			yield return null;
			leaguesPanel.ShowNoLeagues();
			CreateHandle();
			noLeaguesActive = true;
			yield break;
		}
		leaguesPanel.Init();
		// The flag is written before the intro is awaited, so the intro plays only on the first
		// visit, even if that visit is left mid-animation.
		bool showIntroAnimation = !StoryProgressHelper.HasKey(StoryProgressKeys.FirstTimeInLeagues);

		if (showIntroAnimation)
		{
			StoryProgressHelper.SetInt(StoryProgressKeys.FirstTimeInLeagues, 1);
		}

		yield return StartCoroutine(leaguesPanel.StartLeagues(showIntroAnimation));

		// The back handle is registered only after the intro has finished.
		CreateHandle();
		if (startInAllLeagues)
			yield return StartCoroutine(ShowAllLeagues());
		
		// Returning from a rematch arrives with this state, which DeepLinkRevengeGame sets, so the
		// revenge tab is selected again one frame later.
		if(deepLink != null && deepLink.LeagueState == LeaguesDeepLink.LeaguesState.RevengeGames)
		{
			yield return null;
			leaguesPanel.revengeGamesToggle.Set(true, true);
		}

		// Each branch that yields a coroutine holds off reading the next click until that view has
		// closed.
		ClickListener click = leaguesPanel.CreateClicklistener();
		while(true)
		{
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();

			if(clickTarget == leaguesPanel.playButton.gameObject)
			{
				// The play deep link carries a leagues dashboard link as its return target.
				PlayGameDeepLink deeplink = new PlayGameDeepLink();
				deeplink.ReturnDeepLink = new LeaguesDeepLink(LeaguesDeepLink.LeaguesState.Dashboard);
				ApplicationCommand.instance.MenuDeeplinkInterject(deeplink);
			}
			else if (clickTarget == leaguesPanel.thisWeekButton.gameObject)
			{
				leaguesPanel.HandleThisWeekButtonPressed();
			}
			else if (clickTarget == leaguesPanel.lastWeekButton.gameObject)
			{
				leaguesPanel.HandleLastWeekButtonPressed();
			}
			else if (IsClickedToggle(leaguesPanel.standingsToggle, clickTarget))
			{
				leaguesPanel.OnStandingsToggle();
				SetStreakTimerVisibleState(true);
			}
			else if (IsClickedToggle(leaguesPanel.revengeGamesToggle, clickTarget))
			{
				leaguesPanel.OnRevengeGamesToggle();
				SetStreakTimerVisibleState(false);
			}
			else if (IsClickedToggle(leaguesPanel.dashboardToggle, clickTarget))
			{
				leaguesPanel.OnDashboardToggle();
				SetStreakTimerVisibleState(true);
			}
			else if (IsLeagueRecentGamesButton(clickTarget))
			{
				yield return StartCoroutine(HandleLeagueRecentGameButtonClicked(clickTarget.GetComponent<LeagueRecentGamesButton>()));
			}
			else if (IsLeagueStandingsButton(clickTarget))
			{
				yield return StartCoroutine(HandleLeagueStandingsButtonClicked(clickTarget.GetComponent<LeagueStandingsButton>()));
			}
			else if (clickTarget == leaguesPanel.viewAllLeaguesButton.gameObject)
			{
				yield return StartCoroutine(ShowAllLeagues());
			}
		}
	}

	private bool IsClickedToggle(UIToggle toggleToEvaluate, GameObject clickTarget) 
	{
		//NGUI's "IsChecked" doesn't account for an untoggle, and OnClick gets fired for both toggles and untoggles.
		return clickTarget == toggleToEvaluate.gameObject && toggleToEvaluate.value;
	}

	private bool IsLeagueRecentGamesButton(GameObject clickTarget)
	{
		return clickTarget.GetComponent<LeagueRecentGamesButton>() != null;
	}

	private bool IsLeagueStandingsButton(GameObject clickTarget)
	{
		return clickTarget.GetComponent<LeagueStandingsButton>() != null;
	}

	/// <summary>
	/// Dispatches on the button's type; a type that matches none of the four branches does nothing.
	/// </summary>
	private IEnumerator HandleLeagueRecentGameButtonClicked(LeagueRecentGamesButton clickedButton)
	{
		if(clickedButton.buttonType == LeagueRecentGamesButton.ButtonType.Details)
		{
			leaguesPanel.HandleDetailsButtonPressed(clickedButton.gameObject);
		}
		else if(clickedButton.buttonType == LeagueRecentGamesButton.ButtonType.Rematch)
		{
			var entry = clickedButton.gameObject.GetComponentInParent<LeaguesRecentGamesEntry>();
			// Without the entry or its game history result there is nothing to build the opponent
			// from, so the click is ignored.
			if (entry != null && entry.gameHistoryEntryResult != null)
			{
				DeepLinkRevengeGame(entry);
			}
			
		}
		else if(clickedButton.buttonType == LeagueRecentGamesButton.ButtonType.CloseTeamInfo)
		{
			leaguesPanel.HandleCloseButtonPressed(clickedButton.gameObject);
		}
		else if(clickedButton.buttonType == LeagueRecentGamesButton.ButtonType.TeamInfo)
		{
			yield return StartCoroutine(ShowTeamInfo(clickedButton.gameObject.GetComponentInParent<LeaguesRecentGamesEntry>()));
		}
	}

	private IEnumerator HandleLeagueStandingsButtonClicked(LeagueStandingsButton clickedButton)
	{
		yield return StartCoroutine(ShowTeamInfo(clickedButton.gameObject.GetComponentInParent<LeagueStandingsEntry>()));
	}

	/// <summary>
	/// Builds a rematch deep link from the game history entry, returning to the revenge tab. The
	/// opponent is the entry's home team, the same id ShowTeamInfo uses. If that team is among this
	/// week's other members, its group position is copied; otherwise the opponent is left as
	/// constructed.
	/// </summary>
	private void DeepLinkRevengeGame(LeaguesRecentGamesEntry entry)
	{
		var deepLink = new PlayOpponentDeepLink(new Baseball.DAO.Results.OpponentResult(entry.gameHistoryEntryResult),
			entry.gameHistoryEntryResult.id);
		deepLink.ReturnDeepLink = new LeaguesDeepLink(LeaguesDeepLink.LeaguesState.RevengeGames);
		
		var leagueMember = leagueData.thisWeekOtherMembers.Find(om => om.teamId == entry.gameHistoryEntryResult.homeTeamId);
		if (leagueMember != null)
		{
			deepLink.opponent.leagueGroupPosition = leagueMember.position;
		}
		ApplicationCommand.instance.MenuDeeplinkInterject(deepLink);
	}
	
	/// <summary>
	/// Updates the menu nav only when the requested visibility differs from the handle's. Example:
	/// on the revenge tab the timer is hidden. Clicking standings passes true, which differs, so
	/// the streak timer template is applied and the handle updated. Clicking dashboard next passes
	/// true again and returns early.
	/// </summary>
	private void SetStreakTimerVisibleState(bool state)
	{
		var currentState = navHandle.streakTimerState == MenuNavCommand.ObjectState.Visible;
		if (state == currentState)
		{
			return;
		}
		navHandle = state ? MenuNavCommand.TemplateStreakTimer(navHandle) : MenuNavCommand.TemplateNoStreakTimer(navHandle);
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}

	private IEnumerator GetLeagueData()
	{
		GetLeagueDataRequest leagueDataRequest = new GetLeagueDataRequest();
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, leagueDataRequest, "Getting League Data");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			// On request failure the command exits and leagueData stays null, so Leagues stops after
			// this.
			Exit();
			yield break;
		}

		leagueData = leagueDataRequest.response.result;

		// Session fields are overwritten only by non-null parts of the response, so values from an
		// earlier fetch stay when a part is missing.
		if (leagueData.group != null)
		{
			ApplicationSession.Instance.leagueGroup = leagueData.group;
		}

		if (leagueData.leagueEvent != null)
		{
			ApplicationSession.Instance.leagueEvent = leagueData.leagueEvent;
		}

		if (leagueData.thisWeekCurrentMember != null)
		{
			ApplicationSession.Instance.leagueMember = leagueData.thisWeekCurrentMember;
		}
	}

	/// <summary>
	/// Collects only the first uncollected reward per visit, and does nothing without a league
	/// event or when nothing is left to collect. A failed request skips both the winners screen and
	/// the balance update.
	/// </summary>
	private IEnumerator WeeklyWinners()
	{
		if (leagueData.leagueEvent == null)
			yield break;
		if (leagueData.uncollectedRewards.Count == 0)
			yield break;

		CollectLeaguePositionRewardsRequest collectRequest = new CollectLeaguePositionRewardsRequest();
		
		collectRequest.args.id = leagueData.uncollectedRewards.First().id;
		
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, collectRequest
		                                                         , "Collecting League Position Rewards");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if (erc.result != ExecuteRequestCommand.Result.Success)
			yield break;
		ApplicationSession.Instance.leagueCollectAvailable = false;

		// The winners screen reads this week's group, so without one only the reward below is applied.
		if (leagueData.lastWeekResults.Count > 0 && leagueData.group != null)
		{
			var winnersCommand = LeaguesWeeklyWinnersCommand.Create(this, leagueData, collectRequest.response.result);
			yield return StartCoroutine(winnersCommand.RunAndWait());
			winnersCommand.Destroy();
			// Example: finishing last week in one division and now being grouped in another sets
			// the flag, so the all-leagues view opens showing that change. Staying in the same
			// division leaves it false.
			startInAllLeagues = leagueData.lastWeekResults.First().division != leagueData.group.division;
		}

		// The balance and items are applied after the winners screen, and also when that screen
		// was skipped for lack of last-week results or a group.
		UserLogic.BalanceUpdate(collectRequest.response.result.balance);
		UserLogic.HandleItemContainer(collectRequest.response.result.itemContainer);
	}
	
	/// <summary>
	/// Null entries, or entries without a member, are ignored; otherwise it waits on the team-id
	/// overload.
	/// </summary>
	private IEnumerator ShowTeamInfo(LeagueStandingsEntry entry)
	{
		if (entry == null || entry.leagueGroupMember == null)
		{
			yield break;
		}

		yield return StartCoroutine(ShowTeamInfo(entry.leagueGroupMember.teamId));
	}
	
	private IEnumerator ShowTeamInfo(LeaguesRecentGamesEntry entry)
	{	
		if(entry == null || entry.gameHistoryEntryResult == null)
			yield break;

		yield return StartCoroutine(ShowTeamInfo(entry.gameHistoryEntryResult.homeTeamId));
	}

	/// <summary>
	/// Hides the panel for the child command's lifetime. The field is held only while the child
	/// runs so back reaches it, and it is cleared afterwards so back falls through to the panel
	/// logic again.
	/// </summary>
	private IEnumerator ShowTeamInfo(long teamId)
	{
		leaguesPanel.Hide(true);
		opponentTeamCommand = OpponentTeamCommand.Create(this, teamId, OpponentTeamCommand.AllPermissions);
		yield return StartCoroutine(opponentTeamCommand.RunAndWait());
		opponentTeamCommand.Destroy();
		opponentTeamCommand = null;
		leaguesPanel.Hide(false);
	}
	
	/// <summary>
	/// Passes the division change only on the first call after WeeklyWinners set the flag, then
	/// clears it, so later opens show no change. This relies on a group being present, which
	/// Leagues checks before any call here.
	/// </summary>
	private IEnumerator ShowAllLeagues()
	{
		leaguesPanel.Hide(true);
		progressCommand = LeaguesProgressCommand.Create(this, leagueData);
		if (startInAllLeagues && leagueData.lastWeekResults.Count > 0)
		{
			progressCommand.InitDivisionChangeData(leagueData.lastWeekResults.First().division, leagueData.group.division);
			startInAllLeagues = false;
		}
		
		yield return StartCoroutine(progressCommand.RunAndWait());
		progressCommand.Destroy();
		progressCommand = null;
		leaguesPanel.Hide(false);
	}

	/// <summary>
	/// Back closes the innermost view first: team info, then the all-leagues view, then any
	/// non-dashboard tab, which returns to the dashboard. Only on the dashboard or in the empty
	/// state does the command exit.
	/// </summary>
	private void OnBackButton()
	{
		if (opponentTeamCommand != null)
		{
			opponentTeamCommand.Exit();
		}
		else if (progressCommand != null)
		{
			progressCommand.Exit();
		}
		else if (!leaguesPanel.DashboardActive && !noLeaguesActive)
		{
			leaguesPanel.ReturnToDashboard();
		}
		else
		{
			Exit();
		}
	}

	/// <summary>
	/// The streak timer template applied here is the starting state that SetStreakTimerVisibleState
	/// later compares against.
	/// </summary>
	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;

		navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
		navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
		
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		base.OnExit();
	}

	protected override void OnDestroy()
	{
		// The panel is null when the fetch failed before Leagues could create it.
		if (leaguesPanel != null)
		{
			leaguesPanel.Destroy();
		}
	}
}
