/*
 * Plays the weekly winners sequence with every nav element hidden. The panel runs its intro,
 * entries and promotion message, then shows a next button that waits for one click before the
 * panel exits. If the collect result carries an item container, the reward panel reveals the
 * rewards and waits for a selection. If the local player was promoted, a promotion animation
 * plays, followed by another next click. NotifyComplete follows the last step.
 */
using System.Collections;
using Baseball.DAO.League;
using Baseball.DAO.Results;

public class LeaguesWeeklyWinnersCommand : TypedBaseCommand<LeaguesWeeklyWinnersCommand>
{
	private LeaguesWeeklyWinnersPanel winnersPanel;
	private LeagueRewardPanel leagueRewardPanel;
	private CollectLeaguePositionRewardsResult leagueRewards;
	private LeagueDataResult leagueData;

	private MenuNavCommand.NavHandle navHandle;
	private ClickListener click;

	public static LeaguesWeeklyWinnersCommand Create(BaseCommand parent, LeagueDataResult leagueData, CollectLeaguePositionRewardsResult rewards)
	{
		var command = Create(parent);
		command.leagueData = leagueData;
		command.leagueRewards = rewards;
		return command;
	}
	
	protected override void OnRun()
	{
		CreateHandle();

		CreateLeaguesWinnersPanel();

		StartCoroutine(MainFlow());
	}

	private void CreateLeaguesWinnersPanel()
	{
		winnersPanel = LeaguesWeeklyWinnersPanel.Create(leagueData);
		winnersPanel.Init();
	}

	private IEnumerator MainFlow()
	{
		yield return StartCoroutine(winnersPanel.InitialSequence());
		yield return StartCoroutine(winnersPanel.DisplayEntries());
		yield return StartCoroutine(winnersPanel.PromotionResultMessage());
		yield return StartCoroutine(winnersPanel.ShowNextButton());
		
		click = winnersPanel.CreateClicklistener();

		yield return StartCoroutine(click);
		yield return StartCoroutine(winnersPanel.HideNextButton());
		yield return StartCoroutine(winnersPanel.ExitPanel());
		
		if(FinishedForRewards)
		{
			yield return StartCoroutine(ShowLeagueRewards());
		}
		
		if(winnersPanel.LocalPlayerPromoted)
		{
			yield return StartCoroutine(winnersPanel.PromotionAnimation());
			yield return StartCoroutine(winnersPanel.ShowNextButton());
			click = winnersPanel.CreateClicklistener();

			yield return StartCoroutine(click);
			yield return StartCoroutine(winnersPanel.HideNextButton());
			yield return StartCoroutine(winnersPanel.ExitPromotionAnimation());
		}

		NotifyComplete();
	}
	
	private IEnumerator ShowLeagueRewards()
	{
		winnersPanel.DisableGlowBoxes();

		// Index 0 is the same reward whose id LeaguesCommand.WeeklyWinners sent in the collect
		// request.
		leagueRewardPanel = LeagueRewardPanel.Create(leagueRewards, leagueData.uncollectedRewards[0]);
		yield return StartCoroutine(leagueRewardPanel.RevealRewards());

		var click = leagueRewardPanel.CreateClicklistener();
		yield return StartCoroutine(click);
		yield return StartCoroutine(leagueRewardPanel.SelectionMade());

		leagueRewardPanel.Destroy();
	}

	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	/// <summary>
	/// True when the collect response includes an item container; a null container skips the reward
	/// panel.
	/// </summary>
	private bool FinishedForRewards
	{
		get { return leagueRewards.itemContainer != null; }
	}

	protected override void OnExit() 
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		base.OnExit();
	}
	
	protected override void OnDestroy()
	{
		// The reward panel is destroyed at the end of ShowLeagueRewards, so only the winners panel
		// is left to clean up here.
		if (winnersPanel != null)
		{
			winnersPanel.Destroy();
		}
	}
}
