/*
 * Builds and drives a league screen from one LeagueDataResult. Create stores the data, and Init
 * fills the dashboard, this week's and last week's standings tables, the revenge-game slots and
 * the pitcher-starts area. StartLeagues then plays either an intro animation or the dashboard.
 * CreateClicklistener belongs after Init, because the row buttons it attaches only exist once Init
 * has created the entries. Most visible changes go through the shared playTween: its tweenGroup is
 * set to one of the configured numbers just before each Play, and the revenge area refills when a
 * reset timer expires.
 */
using Baseball.DAO.League;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class LeaguesPanel : BasePanel {
	[Header("DEBUG")]
	public bool						alwaysShowIntroAnimation = false;

	[Header("Prefabs")]
	public GameObject				standingsEntryPrefab;
	public GameObject				divisionCutLinePrefab;
	public GameObject				revengeGameEntryPrefab;
	public GameObject				timerEntryPrefab;
	public GameObject				standingsRewardPrefab;
	public GameObject				standingsRewardLargePrefab;
			
	[Header("Layout")]
	public UITable					standingsTable;
	public UITable					lastWeekStandingsTable;
	public GameObject[]				revengeGamesLocators;
	public UIScrollView				standingsScrollView;
	public UICenterOnChild			standingsCenterChild;
	public UICenterOnChild			lastWeekStandingsCenterChild;

	[Header("League Intro")]
	public GameObject				introAnimationObject;
	public LeagueLogoEntryLocator	introLogoLocator;
	public UILabel					introLeagueNameLabel;
	public UILabel					introLeagueDivisionLabel;
	/// <summary>
	/// Seconds InitIntroAnimation waits after starting the intro tween before it switches to the
	/// dashboard.
	/// </summary>
	public float					introAnimationTime = 5f;

	[Header("Dashboard - Promo Area")]
	public GameObject				promoArea;
	public GameObject				promoRewards;
	public GameObject				promoWithClock;
	public GameObject				promoWithoutClock;
	public GameObject				seasonTimerParent;
	public GameObject				promoTimerParent;
	public LeagueStandingsRewardEntry	firstPlaceRewards;

	[Header("Dashboard - Stats")]
	public GameObject				demotionStatsParent;
	public UILabel					demotionDivisionLabel;
	public UILabel					demotionPointsLabel;
	public GameObject				promotionStatsParent;
	public UILabel					promotionDivisionLabel;
	public UILabel					promotionPointsLabel;
	public GameObject				firstPlaceStatsParent;
	public UILabel					firstPlacePointsLabel;
	public GameObject				newLeagueStatsParent;
	public UILabel					currentPositionLabel;
	public UILabel					groupMemberCountLabel;
	public UILabel					totalLeaguePointsLabel;

	[Header("Pitcher Starts")]
	public PitcherStartsAreaEntry	pitcherStartsAreaEntry;

	[Header("Dashboard - Misc")]
	public LeagueLogoEntryLocator	leagueLogoEntryLocator;

	[Header("Standings - Rewards")]
	public GameObject				timerParent;
	public GameObject				weekOfDatesParent;
	public GameObject				standingsRewardsParent;
	public UILabel					weekOfLabel;

	[Header("Revenge Games")]
	public GameObject				revengeMessagesFooter;
	public GameObject				messageRevengeGamesAllowanceDepleted;
	public GameObject				messageNoGamesAvailable;
	public GameObject				messageUserHasRevengeGames;
	public GameObject				revengeTimerLocator;
	public GameObject				revengeGamesAvailablePipIndicator;
	public UITable					revengeGamesTabTable;
	public UILabel					revengesAvailablePipLabel;
	public UILabel					revengesAllowanceRemainingLabel;
	public UILabel					revengesAllowanceDescriptionLabel;

	[Header("Input")]
	public UIButton					playButton;
	public UIButton					thisWeekButton;
	public UIButton					lastWeekButton;
	public UIButton					viewAllLeaguesButton;
	public UIToggle					standingsToggle;
	public UIToggle					dashboardToggle;
	public UIToggle					revengeGamesToggle;
	public UIToggle					noLeaguesToggle;

	[Header("League Title")]
	public UILabel					leagueNameLabel;
	public LeagueLogoEntryLocator   titleLeagueLogoEntryLocator;

	[Header("Tweens")]
	public UIPlayTween				playTween;
	/// <summary>
	/// Each number is assigned to playTween.tweenGroup before Play, so it must match the group set
	/// on the tweens that step should run.
	/// </summary>
	public int						showThisWeekTweenGroup				= 52;
	public int						showLastWeekTweenGroup				= 53;
	public int						noRevengeGamesTweenGroup			= 61;
	public int						showFirstTimeMessageTweenGroup		= 71;
	public int						timerExpiredTweenGroup				= 82;
	public int						showInitialDashboardTweenGroup		= 1001;
	public int						transitionFromDashboardTweenGroup	= 1002;
	public int						transitionToDashboardTweenGroup		= 1003;

	/// <summary>
	/// Set only by Create; Init does nothing when this, its leagueEvent or its group is null.
	/// </summary>
	LeagueDataResult				leagueData;
	/// <summary>
	/// Holds the rows of both standings tables, this week's and last week's, so CreateClicklistener
	/// attaches the team-info button of each of them.
	/// </summary>
	List<LeagueStandingsEntry>		standingsEntries;
	List<LeaguesRecentGamesEntry>	revengeGameEntries;
	/// <summary>
	/// Row that each table scrolls to; it stays null when the user is in the first four rows or is
	/// not found, and centering is then skipped.
	/// </summary>
	GameObject						standingsCenterObject;
	GameObject						lastWeekStandingsCenterObject;
	ClickListener					clickListener;

	/// <summary>
	/// True while the dashboard toggle is on.
	/// </summary>
	public bool DashboardActive {
		get { return dashboardToggle.value; }
	}

	/// <summary>
	/// The panel holds no league data until this assignment, so Init must follow Create before
	/// anything is drawn.
	/// </summary>
	public static LeaguesPanel Create(LeagueDataResult data) {
		LeaguesPanel	panel		= PanelHelper.Create<LeaguesPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
		panel.leagueData			= data;
		return panel;
	}

	/// <summary>
	/// The fixed buttons are always attached. Buttons on revenge-game and standings rows are
	/// attached only if those lists already exist, so a listener made before Init misses them. Each
	/// call replaces the stored listener.
	/// </summary>
	public ClickListener CreateClicklistener() {
		clickListener				= new ClickListener();
		clickListener.Attach(playButton);
		clickListener.Attach(thisWeekButton);
		clickListener.Attach(lastWeekButton);
		clickListener.Attach(viewAllLeaguesButton);
		clickListener.Attach(standingsToggle);
		clickListener.Attach(dashboardToggle);
		clickListener.Attach(revengeGamesToggle);
		clickListener.Attach(noLeaguesToggle);
		if (revengeGameEntries != null) {
			foreach (LeaguesRecentGamesEntry entry in revengeGameEntries) {
				clickListener.Attach(entry.detailsButton);
				clickListener.Attach(entry.closeButton);
				clickListener.Attach(entry.rematchButton);
				clickListener.Attach(entry.teamInfoButton);
			}
		}
		if (standingsEntries != null) {
			foreach (LeagueStandingsEntry entry in standingsEntries) {
				clickListener.Attach(entry.teamInfo);
			}
		}
		return clickListener;
	}

	/// <summary>
	/// A missing result is logged as an error, while a missing event or group returns silently and
	/// leaves the panel empty. The standings coroutines run up to their first yield inside this
	/// call, so the table rows exist when Init returns.
	/// </summary>
	public void Init() {
		if (leagueData == null) {
			Debug.LogError("No LeagueDataResult provided to create LeaguesPanel.");
			return;
		}
		if (leagueData.leagueEvent == null) {
			return;
		}
		if (leagueData.group == null) {
			return;
		}
		InitDashboard();
		InitStandings();
		InitRevengeGames();
		pitcherStartsAreaEntry.Init();
	}

	/// <summary>
	/// When the intro plays, this yields for its whole length, tween start plus introAnimationTime;
	/// otherwise the dashboard tween starts at once.
	/// </summary>
	public IEnumerator StartLeagues(bool showIntroAnimation) {
		if (showIntroAnimation || alwaysShowIntroAnimation) {
			yield return StartCoroutine(InitIntroAnimation());
		} else {
			ShowDashboard();
		}
	}

	/// <summary>
	/// The entry is found by walking up from the pressed button, so one handler serves every
	/// revenge row; a second press hides the details it opened.
	/// </summary>
	public void HandleDetailsButtonPressed(GameObject buttonObject) {
		LeaguesRecentGamesEntry entry = buttonObject.GetComponentInParent<LeaguesRecentGamesEntry>();
		if (entry.DetailsActive) {
			entry.HideDetails();
		} else {
			entry.ShowDetails();
		}
	}

	public void HandleCloseButtonPressed(GameObject buttonObject) {
		LeaguesRecentGamesEntry entry = buttonObject.GetComponentInParent<LeaguesRecentGamesEntry>();
		entry.HideDetails();
	}

	/// <summary>
	/// Shows this week's table and timer, hides last week's table and the week-of dates, then
	/// re-centers on the user's row.
	/// </summary>
	public void HandleThisWeekButtonPressed() {
		playTween.tweenGroup = showThisWeekTweenGroup;
		playTween.Play(true);
		timerParent.SetActive(true);
		weekOfDatesParent.SetActive(false);
		standingsTable.gameObject.SetActive(true);
		lastWeekStandingsTable.gameObject.SetActive(false);
		StartCoroutine(CenterStandingsScrollView());
	}

	public void HandleLastWeekButtonPressed() {
		playTween.tweenGroup = showLastWeekTweenGroup;
		playTween.Play(true);
		// The scroll position is reset both before and after the tables swap, then the last-week
		// centering coroutine runs.
		standingsScrollView.ResetPosition();
		weekOfDatesParent.SetActive(true);
		timerParent.SetActive(false);
		standingsTable.gameObject.SetActive(false);
		lastWeekStandingsTable.gameObject.SetActive(true);
		standingsScrollView.ResetPosition();
		StartCoroutine(CenterLastWeekStandingsScrollView());
	}

	public void ReturnToDashboard() {
		dashboardToggle.Set(true, true);
	}

	void SetTitleDashboard() {
		leagueNameLabel.text = "MY LEAGUE";
	}

	void SetTitleNonDashboard() {
		// Away from the dashboard, the title shows the group's division name instead of the fixed
		// dashboard text.
		leagueNameLabel.text = EnumHelper.GetLeagueDivisionName(leagueData.group.division);
	}

	public void ShowNoLeagues() {
		noLeaguesToggle.Set(true, true);
	}

    /// <summary>
    /// The intro shows the division's logo and its league and division strings, plays the
    /// first-time tween, waits introAnimationTime seconds and then hands over to the dashboard.
    /// </summary>
    private IEnumerator InitIntroAnimation() {
		introAnimationObject.SetActive(true);
		LeagueLogoEntry.Create(leagueData.group.division, introLogoLocator);
		introLeagueNameLabel.text		= LeagueLogic.LeagueWithoutDivisionString(leagueData.group.division);
		introLeagueDivisionLabel.text	= LeagueLogic.LeagueDivisionString(leagueData.group.division);
		playTween.tweenGroup			= showFirstTimeMessageTweenGroup;
		playTween.Play(true);
		yield return new WaitForSeconds(introAnimationTime);
		ShowDashboard();
	}

	void InitDashboard() {
		InitDashboardTimer();
		InitDashboardRewards();
		InitDashboardStats();
		SetTitleDashboard();
		// Two logos are made for the same division, one in the title bar and one on the dashboard.
		LeagueLogoEntry.Create(leagueData.group.division, titleLeagueLogoEntryLocator);
		LeagueLogoEntry.Create(leagueData.group.division, leagueLogoEntryLocator);
	}

	/// <summary>
	/// Also reveals the pitcher-starts area that Init prepared.
	/// </summary>
	void ShowDashboard() {
		playTween.tweenGroup			= showInitialDashboardTweenGroup;
		playTween.Play(true);
		pitcherStartsAreaEntry.Show();
	}

	void InitDashboardTimer() {
		GameObject		entryObject		= NGUITools.AddChild(seasonTimerParent, timerEntryPrefab);
		TimerEntry		entry			= entryObject.GetComponent<TimerEntry>();
		// Counts down to the league event's end.
		entry.Init(TimerEntry.TimerType.Season,leagueData.leagueEvent.EndsOn,TimerEntry.OriginalDurationSpanType.MultipleDays);
	}

	/// <summary>
	/// Reward table for the current member's division, looked up by the division enum's name; its
	/// first item is the first-place reward.
	/// </summary>
	private List<LeagueGroupReward> PositionRewards {
		get { return ApplicationSession.Instance.settings.leaguePositionRewardsTables[leagueData.thisWeekCurrentMember.division.ToString()]; }
	}
		
	void InitDashboardRewards() {
		// In playoffs the first-place reward is hidden and the promo without a clock is shown;
		// otherwise the first table item is drawn as covering positions 1 to 1.
		if (leagueData.leagueEvent.IsInPlayoffs) 
		{
			promoRewards.SetActive(false);
			promoWithoutClock.SetActive(true);
		}
		else
		{
			firstPlaceRewards.Init(PositionRewards[0], 1, 1);
			firstPlaceRewards.playerTooltip.SetGlobalScaleToReadableSize();
		}
	}

	/// <summary>
	/// Zero-based row index that the user's row must exceed before a table centers on it; with 3,
	/// only rows from index 4 (position 5) downward are centered.
	/// </summary>
	const int ACTIVE_POSITIONS_IN_DISPLAY				= 3;

	/// <summary>
	/// Picks one stats block. With 30 members, 3 promoted and 5 demoted: position 2 shows
	/// first-place stats. Position 27, which is past 25, shows demotion stats outside MinorsIII.
	/// Position 10 shows promotion stats, or first-place stats in the top division.
	/// </summary>
	void InitDashboardStats() {
		bool					position_is_promoted			= leagueData.thisWeekCurrentMember.position <= leagueData.group.numPromoted;
		bool					position_can_get_demoted		= leagueData.thisWeekCurrentMember.position > (leagueData.group.numMembers - leagueData.group.numDemoted);
		bool					is_not_max_division				= (leagueData.group.division < ApplicationSession.Instance.settings.maxLeagueDivision);
		bool					is_not_min_division				= (leagueData.group.division > LeagueDivision.MinorsIII);
		bool					is_promotion_state				= position_is_promoted && is_not_max_division;
		bool					is_demotion_state				= position_can_get_demoted && is_not_min_division;
		if (is_promotion_state) {
			SetFirstPlaceStats();
		} else if (is_demotion_state) {
			SetDemotionStats();
		}
		else if(is_not_max_division) {
			SetPromotionStats();
		}
		else {
			SetFirstPlaceStats();
		}
		// Position, group size (e.g. "/30") and this week's points are filled whichever block was
		// chosen.
		currentPositionLabel.text		= leagueData.thisWeekCurrentMember.position.ToString();
		groupMemberCountLabel.text		= "/" + leagueData.group.numMembers.ToString();
		totalLeaguePointsLabel.text		= leagueData.thisWeekCurrentMember.points.ToString();
	}

	void SetFirstPlaceStats() {
		firstPlaceStatsParent.SetActive(true);
		// Shows the points needed to pass the leader: leader 500 and user 420 give 81. The user is
		// not in thisWeekOtherMembers, so when the user leads, Find returns null and 0 is shown.
		LeagueGroupMember	first_position_member		= leagueData.thisWeekOtherMembers.Find(member => { return member.position == 1; });
		int					points_from_top				= (first_position_member == null) ? 0 : first_position_member.points - leagueData.thisWeekCurrentMember.points + 1;
		firstPlacePointsLabel.text						= points_from_top.ToString();
	}

	void SetDemotionStats() {
		demotionStatsParent.SetActive(true);
		// The label shows the current division's name.
		demotionDivisionLabel.text						= EnumHelper.GetLeagueDivisionName(leagueData.group.division);
		// The target is the last safe position, numMembers minus numDemoted: 30 members and 5
		// demoted give 25, and a member there with 300 against a user's 260 shows 41. It shows 0
		// when no other member holds that position.
		int					lowest_unchanged_position	= leagueData.group.numMembers - leagueData.group.numDemoted;
		LeagueGroupMember	first_snarfed_member		= leagueData.thisWeekOtherMembers.Find(member => { return member.position == lowest_unchanged_position; });
		int					points_from_top				= (first_snarfed_member == null) ? 0 : first_snarfed_member.points - leagueData.thisWeekCurrentMember.points + 1;
		demotionPointsLabel.text						= points_from_top.ToString();
	}

	void SetPromotionStats() {
		promotionStatsParent.SetActive(true);
		// The next division up is the enum's integer value plus one.
		int					division_above_index		= (int)leagueData.group.division + 1;
		promotionDivisionLabel.text						= EnumHelper.GetLeagueDivisionName((LeagueDivision)division_above_index);
		// The target is the lowest promoted position: with 3 promoted, a member at position 3 with
		// 300 points and a user with 250 shows 51.
		LeagueGroupMember	first_promoted_member		= leagueData.thisWeekOtherMembers.Find(member => { return member.position == leagueData.group.numPromoted; });
		int					points_from_top				= (first_promoted_member == null) ? 0 : first_promoted_member.points - leagueData.thisWeekCurrentMember.points + 1;
		promotionPointsLabel.text						= points_from_top.ToString();
	}
        
	/// <summary>
	/// Re-centers on the user's this-week row each time the standings tab turns on; turning it off
	/// does nothing.
	/// </summary>
	public void OnStandingsToggle () {
		if (standingsToggle.value) {
			StartCoroutine(CenterStandingsScrollView());
		}
	}

	/// <summary>
	/// Plays noRevengeGamesTweenGroup whenever the revenge tab turns on, whatever the game count.
	/// </summary>
	public void OnRevengeGamesToggle () {
		if (revengeGamesToggle.value) {
			playTween.tweenGroup			= noRevengeGamesTweenGroup;
			playTween.Play(true);
		}
	}

	/// <summary>
	/// Switches the title text with the tab and plays the matching transition tween in either
	/// direction.
	/// </summary>
	public void OnDashboardToggle () {
		if(dashboardToggle.value) {
			SetTitleDashboard();
			playTween.tweenGroup			= transitionToDashboardTweenGroup;
			playTween.Play(true);
		} else {
			SetTitleNonDashboard();
			playTween.tweenGroup			= transitionFromDashboardTweenGroup;
			playTween.Play(true);
		}
	}

	void InitStandings() {
		// The list is made before both coroutines start, so both tables add their rows to it.
		standingsEntries					= new List<LeagueStandingsEntry>();
		StartCoroutine(InitThisWeekStandings());
		StartCoroutine(InitLastWeekStandings());
		InitStandingsTimer();
		InitStandingsRewards();
	}

	IEnumerator InitThisWeekStandings() {
		// The current member is merged with the others and sorted by position, so the user's row
		// sits at its rank.
		var			allMembers				= new List<LeagueGroupMember>(leagueData.thisWeekOtherMembers);
		allMembers.Add(leagueData.thisWeekCurrentMember);
		allMembers							= allMembers.OrderBy(m => m.position).ToList();
		int			fillerCount				= allMembers.Count;
        // Pads with nulls up to the default group size: 22 members and a size of 30 give 8 empty
        // rows numbered 23 to 30.
        while(fillerCount < ApplicationSession.Instance.settings.leagueDefaultGroupSize) {
			allMembers.Add(null);
			fillerCount++;
		}
		InitStandingsMembersTable(allMembers, standingsTable, leagueData.group.numPromoted, leagueData.group.numDemoted);
		yield return StartCoroutine(CenterStandingsScrollView());
	}

	IEnumerator InitLastWeekStandings() {
		// With no last-week results, the last-week button is hidden and no table is built.
		if (leagueData.lastWeekResults.Count == 0) {
			lastWeekButton.gameObject.SetActive(false);
			yield break;
		}
		lastWeekButton.gameObject.SetActive(true);
		// The week-of label shows the event's start and end as month/day pairs.
		weekOfLabel.text					= string.Format("{0}/{1} - {2}/{3}", leagueData.leagueEvent.StartsOn.Month, leagueData.leagueEvent.StartsOn.Day, leagueData.leagueEvent.EndsOn.Month, leagueData.leagueEvent.EndsOn.Day);
		// Passing -1 for both counts turns off promotion and demotion marks and cut lines for last
		// week.
		InitStandingsMembersTable(leagueData.lastWeekResults.OrderBy(m => m.position).ToList(), lastWeekStandingsTable, -1, -1);
		yield return StartCoroutine(CenterLastWeekStandingsScrollView());
		// The table is hidden only after centering's delay, so it is built and centered while
		// active.
		lastWeekStandingsTable.gameObject.SetActive(false);
	}

	/// <summary>
	/// With 30 rows, 3 promoted and 5 demoted, promotionIndexCutoff is 2 and demotionIndexCutoff is
	/// 24. Rows 0 to 2 are marked Promotion, rows 25 to 29 Demotion, and cut lines follow rows 2
	/// and 24. Promotion marks are off in the top division and demotion marks off in MinorsIII.
	/// </summary>
	void InitStandingsMembersTable(List<LeagueGroupMember> members, UITable table, int numPromoted, int numDemoted) {
		int			promotionIndexCutoff	= numPromoted > 0 ? numPromoted - 1 : -1;
		// Counted from the end of the padded list, so null filler rows can fall inside the
		// demotion zone.
		int			demotionIndexCutoff		= numDemoted > 0 ? members.Count - numDemoted - 1 : -1;
		bool		isPromotionState		= (numPromoted > 0) && (leagueData.group.division < ApplicationSession.Instance.settings.maxLeagueDivision);
		bool		isTopDivision			= leagueData.group.division == LeagueDivision.MinorsIII;
		bool		isDemotionState			= (numDemoted > 0) && (leagueData.group.division > LeagueDivision.MinorsIII) && !isTopDivision;
		int			user_index				= -1;
		int			index					= 0;
		foreach (LeagueGroupMember member in members) {
			LeagueStandingsEntry.PromotionState promotion		= LeagueStandingsEntry.PromotionState.None;
			if (isPromotionState && (index <= promotionIndexCutoff)) {
				promotion		= LeagueStandingsEntry.PromotionState.Promotion;
			} else if (isDemotionState && (index > demotionIndexCutoff)) {
				promotion		= LeagueStandingsEntry.PromotionState.Demotion;
			}
			// Null padding becomes an empty row that shows position index + 1.
			LeagueStandingsEntry entry			= (member != null) ? CreateStandingsEntry(member, table, promotion) : CreateEmptyStandingsEntry(index + 1, table, promotion);
			entry.name										= "Position" + index;
			standingsEntries.Add(entry);
			// The user's row is matched by team id against the active user; user_index stays -1
			// for rows 0 to 3.
			if (member != null && member.teamId == ApplicationSession.Instance.activeUser.team.id) {
				user_index									= (index > ACTIVE_POSITIONS_IN_DISPLAY) ? (index) : -1;
			}
			if (user_index == index) {
				// The target is stored per table, so each centering coroutine uses its own row.
				if (table == standingsTable) {
					standingsCenterObject				= entry.gameObject;
				} else {
					lastWeekStandingsCenterObject		= entry.gameObject;
				}
                
			}
			// The cut line is added as the next child after the row at the cutoff; its text names
			// the division one enum step above or below.
			if (index == promotionIndexCutoff && isPromotionState) {
				CreateDivisionCutLineEntry(table).InitPromotion("PROMOTION TO " + EnumHelper.GetLeagueDivisionName(leagueData.group.division + 1).ToUpper());
			} else if (index == demotionIndexCutoff && isDemotionState) {
				CreateDivisionCutLineEntry(table).InitDemotion("DEMOTION TO " + EnumHelper.GetLeagueDivisionName(leagueData.group.division - 1).ToUpper());
			}
			index++;
		}

		// When numPromoted is larger than the row count, the cutoff is never reached inside the
		// loop, so the promotion line goes after the last row.
		if(numPromoted > members.Count) {
			CreateDivisionCutLineEntry(table).InitPromotion("PROMOTION TO " + EnumHelper.GetLeagueDivisionName(leagueData.group.division + 1).ToUpper());
		}
	}



	/// <summary>
	/// Resets the scroll view, ticks it, waits 0.75 seconds, then centers on the user's row if one
	/// was chosen. The center component is enabled only for this move and turns itself off in
	/// onFinished.
	/// </summary>
	IEnumerator CenterStandingsScrollView() {
		standingsScrollView.ResetPosition();
		// Have to tick the scroll bar
		StartCoroutine(OneTick(standingsScrollView, Vector2.zero));
		yield return new WaitForSeconds(.75f);
		if (standingsCenterObject != null) {
			standingsCenterChild.enabled			= true;
			standingsCenterChild.onFinished			= delegate () { standingsCenterChild.enabled = false; };
			standingsCenterChild.CenterOn(standingsCenterObject.transform);
		}
	}

	/// <summary>
	/// Same sequence for last week; it still scrolls standingsScrollView but uses the last-week
	/// center component and target.
	/// </summary>
	IEnumerator CenterLastWeekStandingsScrollView() {
		standingsScrollView.ResetPosition();
		// Have to tick the scroll bar
		StartCoroutine(OneTick(standingsScrollView, Vector2.zero));
		yield return new WaitForSeconds(.75f);
		if (lastWeekStandingsCenterObject != null) {
			lastWeekStandingsCenterChild.enabled	= true;
			lastWeekStandingsCenterChild.onFinished = delegate () { lastWeekStandingsCenterChild.enabled = false; };
			lastWeekStandingsCenterChild.CenterOn(lastWeekStandingsCenterObject.transform);
		}
	}

	LeagueStandingsEntry CreateStandingsEntry(LeagueGroupMember member, UITable table, LeagueStandingsEntry.PromotionState promotion) {
		GameObject					entryObject					= NGUITools.AddChild(table.gameObject, standingsEntryPrefab);
		LeagueStandingsEntry		entry						= entryObject.GetComponent<LeagueStandingsEntry>();
		entry.Init(member, promotion);
		return entry;
	}

	/// <summary>
	/// Uses the same prefab as a member row, initialised without a member and given only its
	/// position.
	/// </summary>
	LeagueStandingsEntry CreateEmptyStandingsEntry(int position, UITable table, LeagueStandingsEntry.PromotionState promotion) {
		GameObject					entryObject					= NGUITools.AddChild(table.gameObject, standingsEntryPrefab);
		LeagueStandingsEntry		entry						= entryObject.GetComponent<LeagueStandingsEntry>();
		entry.InitEmpty(position, promotion);
		return entry;
	}

	/// <summary>
	/// Returns the cut line uninitialised; callers then call InitPromotion or InitDemotion on it.
	/// </summary>
	LeaguesDivisionCutLine CreateDivisionCutLineEntry(UITable table ) {
		GameObject					entryObject					= NGUITools.AddChild(table.gameObject, divisionCutLinePrefab);
		LeaguesDivisionCutLine		entry						= entryObject.GetComponent<LeaguesDivisionCutLine>();
		return entry;
	}

	void InitRevengeGames() {
		revengeGameEntries								= CreateRevengeGameEntries(leagueData);
		// The pip and messages use the number of entries actually placed, not the number of recent
		// games.
		SetRevengeGameInfoDisplay(revengeGameEntries.Count, leagueData.thisWeekCurrentMember.numRevengesRemaining);
	}

	List<LeaguesRecentGamesEntry> CreateRevengeGameEntries(LeagueDataResult data) {
		var				entries					= new List<LeaguesRecentGamesEntry>();
		// Only games with a rematch available get an entry. The stop check uses i, which also
		// counts skipped games, while locatorIndex counts placed entries, so entries fill the
		// locators in order from the first.
		for (int i = 0, locatorIndex = 0; i < data.recentGames.Count; i++) {
			if (revengeGamesLocators.Length <= i)
				break;
			if (!data.recentGames[i].isRematchAvailable)
				continue;
			
			LeaguesRecentGamesEntry	entry       = CreateRevengeGameEntry(revengeGamesLocators[locatorIndex], data.recentGames[i]);
			entry.name							= "RecentGameEntry";
			entries.Add(entry);
			locatorIndex++;
		}
		return entries;
	}

	/// <summary>
	/// The pip shows the smaller of available games and remaining allowance: 4 games and 2
	/// allowance show 2. An empty allowance shows the depleted message and starts the reset timer,
	/// and zero games shows its own message; these are only switched on here.
	/// </summary>
	void SetRevengeGameInfoDisplay(int gamesAvailableCount, int allowanceRemainingCount) {
		SetRevengeAllowanceLabel(allowanceRemainingCount);
		SetRevengePipLabel(Mathf.Min(gamesAvailableCount, allowanceRemainingCount));

		bool			allowanceDepleted	= (0 == allowanceRemainingCount);
		bool			gamesDepleted		= (0 == gamesAvailableCount);
		bool			someDepleted		= gamesDepleted || allowanceDepleted;
		if (someDepleted) {
			if (gamesDepleted) {
				messageNoGamesAvailable.SetActive(true);
			}
			if (allowanceDepleted) {
				messageRevengeGamesAllowanceDepleted.SetActive(true);
				InitRevengeGamesTimer();
			}
		}
	}

	void SetRevengeAllowanceLabel(int revengesRemainingAllowanceCount) {
		// At zero or less, the remaining-games message is hidden and its labels are left
		// unchanged; the singular text is used only for exactly 1.
		bool doesHaveGameRemaining													= (revengesRemainingAllowanceCount > 0) ? true : false;
		messageUserHasRevengeGames.SetActive(doesHaveGameRemaining);
		if (!doesHaveGameRemaining) {
			return;
		}
		revengesAllowanceRemainingLabel.text										= revengesRemainingAllowanceCount.ToString();
		string leftOvergamesText																= (revengesRemainingAllowanceCount != 1) ? "GAMES REMAINING TODAY" : "GAME REMAINING TODAY";
		revengesAllowanceDescriptionLabel.text																  = leftOvergamesText;

	}

	void SetRevengePipLabel(int revengeGamesToPlay) {
		bool gamesAvailable                                                                                                         = (revengeGamesToPlay > 0) ? true : false;
		revengeGamesAvailablePipIndicator.SetActive(gamesAvailable);
		// The tab table is repositioned after the pip is shown or hidden, so the layout reflects
		// its visibility.
		revengeGamesTabTable.Reposition();
		if (!gamesAvailable) {
			return;
		}
		revengesAvailablePipLabel.text																							    = revengeGamesToPlay.ToString();
	}

	void InitRevengeGamesTimer() {
		GameObject		entryObject														= NGUITools.AddChild(revengeTimerLocator, timerEntryPrefab) as GameObject;
		TimerEntry		entry                                                           = entryObject.GetComponent<TimerEntry>();
		// Counts down to the user's revenge reset time; expiry calls OnRevengeGamesTimerExpired.
		entry.Init(TimerEntry.TimerType.Simple, leagueData.thisWeekCurrentMember.RevengesResetOn, TimerEntry.OriginalDurationSpanType.MultipleDays);
		entry.OnTimerExpired															+= OnRevengeGamesTimerExpired;
	}

	// Callback
	void OnRevengeGamesTimerExpired() {
		// Unsubscribes from the first TimerEntry under the revenge locator, then clears the
		// depleted message, refreshes every entry and redraws the counts as a full daily
		// allowance.
		revengeTimerLocator.GetComponentInChildren<TimerEntry>().OnTimerExpired -= OnRevengeGamesTimerExpired;
		messageRevengeGamesAllowanceDepleted.SetActive(false);
		foreach (LeaguesRecentGamesEntry revenge_game_entry in revengeGameEntries) {
			revenge_game_entry.RevengeRefreshed();
		}
		SetRevengeGamesAllowanceDisplayToFull();
	}

	void SetRevengeGamesAllowanceDisplayToFull() {
		// Uses the configured daily allowance as the remaining count, as after a reset.
		SetRevengeGameInfoDisplay(revengeGameEntries.Count, ApplicationSession.Instance.settings.revengeDailyAllowance );
	}

	LeaguesRecentGamesEntry CreateRevengeGameEntry(GameObject parent, Baseball.DAO.Results.GameHistoryEntryResult historyEntryResult) {
		GameObject					revengeGameEntryObject					= NGUITools.AddChild(parent, revengeGameEntryPrefab);
		LeaguesRecentGamesEntry		entry									= revengeGameEntryObject.GetComponent<LeaguesRecentGamesEntry>();
		// Each entry is told whether the user has revenges available.
		entry.Init(historyEntryResult, leagueData.thisWeekCurrentMember.RevengesAvailable);
		return entry;
	}

	void InitStandingsTimer() {
		GameObject					entryObject									= NGUITools.AddChild(timerParent, timerEntryPrefab);
		TimerEntry					entry                                       = entryObject.GetComponent<TimerEntry>();
		// Counts down to the same event end as the dashboard's season timer.
		entry.Init(TimerEntry.TimerType.LeagueStandings, leagueData.leagueEvent.EndsOn, TimerEntry.OriginalDurationSpanType.MultipleDays);
	}

	void InitStandingsRewards() {
		// One entry per reward tier, using the large prefab when the tier includes a player. A
		// tier with start 4 and end 10 covers 4 to 10; without endValue it covers only its start,
		// e.g. 1 to 1.
		foreach (LeagueGroupReward position_reward in PositionRewards) {
			GameObject						entry_object								= (position_reward.player != null) ? NGUITools.AddChild(standingsRewardsParent, standingsRewardLargePrefab) : NGUITools.AddChild(standingsRewardsParent, standingsRewardPrefab);
			LeagueStandingsRewardEntry		entry										= entry_object.GetComponent<LeagueStandingsRewardEntry>();
			entry.Init(position_reward, position_reward.startValue, position_reward.endValue.HasValue ? position_reward.endValue.Value : position_reward.startValue );
		}
	}

	/// <summary>
	/// Fills leagueData with generated members: positions 1 to 100 with points (50 - i) * 100, so
	/// 5000 down to -4900. The first 50 go to this week and the rest to last week.
	/// </summary>
	void CreateFakeLeagueDataResult() {
		leagueData								= new LeagueDataResult();
		leagueData.thisWeekOtherMembers			= new List<LeagueGroupMember>();
		leagueData.lastWeekResults				= new List<LeagueGroupMember>();
		for (int i = 0; i < 100; i++) {
			LeagueGroupMember	member			= new LeagueGroupMember();
			member.position						= i + 1;
			member.points						= (50 - i) * 100;
			member.level						= UnityEngine.Random.Range(1, 50);
			member.positionDeltaDirection		= PositionDeltaDirection.None;
			member.logoSku						= ApplicationSession.Instance.teamLogoDefs[UnityEngine.Random.Range(0, ApplicationSession.Instance.teamLogoDefs.Count - 1)].sku;
			if (i < 50) {
				member.name						= "ThisWeek" + (i + 1);
				leagueData.thisWeekOtherMembers.Add(member);
			} else {
				member.name						= "LastWeek" + (i + 1);
				leagueData.lastWeekResults.Add(member);
			}
		}
		// Picks the current member from indexes 0 to Count - 2, since integer Random.Range
		// excludes its maximum, and removes it from the others.
		leagueData.thisWeekCurrentMember						= leagueData.thisWeekOtherMembers[UnityEngine.Random.Range(0, leagueData.thisWeekOtherMembers.Count - 1)];
		leagueData.thisWeekOtherMembers.Remove(leagueData.thisWeekCurrentMember);
		// Twenty default game history entries and a new LeagueEvent complete the data.
		leagueData.recentGames									= new List<Baseball.DAO.Results.GameHistoryEntryResult>();
		for (int i = 0; i < 20; i++) {
			leagueData.recentGames.Add(new Baseball.DAO.Results.GameHistoryEntryResult());
		}
		leagueData.leagueEvent                                                      = new LeagueEvent();
	}
}
