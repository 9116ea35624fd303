/*
 * Shows the league progress panel under a back-only nav handle whose back button exits. Both
 * divisions default to the current group's division, so the panel shows no change unless
 * InitDivisionChangeData runs between Create and Run, because OnRun hands the two divisions to the
 * panel's Init. The first checkpoint the panel reports plays a one-time checkpoint tutorial with
 * the back button hidden.
 */
using System.Collections;
using Baseball.DAO.League;

public class LeaguesProgressCommand : TypedBaseCommand<LeaguesProgressCommand>
{
	private MenuNavCommand.NavHandle navHandle;
	private LeaguesProgressPanel leaguesProgressPanel;
	private LeagueDivision previousDivision, newDivision;

	public static LeaguesProgressCommand Create(BaseCommand parent, LeagueDataResult leagueData)
	{
		var command = Create(parent);
		// Requires leagueData.group to be non-null.
		command.previousDivision = command.newDivision = leagueData.group.division;
		return command;
	}

	public void InitDivisionChangeData(LeagueDivision previous, LeagueDivision next)
	{
		previousDivision = previous;
		newDivision = next;
	}

	protected override void OnRun()
	{
		CreateHandle();

		CreateLeaguesProgressPanel();
	}

	private IEnumerator FTE()
	{
		HideNav();
		var ftePanel = LeaguesCheckpointFTEPanel.Create();
		yield return StartCoroutine(ftePanel.ShowLeaguesCheckpointFTE());
		ftePanel.Destroy();
		// The step is recorded only after the tutorial finishes, so leaving during it means it
		// plays again at a later checkpoint.
		StoryProgressHelper.SetInt(StoryProgressKeys.leagueCheckpointFTE, 1);
		ShowNav();
	}

	private void CreateLeaguesProgressPanel()
	{
		leaguesProgressPanel = LeaguesProgressPanel.Create();
		leaguesProgressPanel.Init(previousDivision, newDivision);
		leaguesProgressPanel.OnCheckpointReached += OnCheckpointReached;
	}

	private void HideNav()
	{
		navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}
	private void ShowNav()
	{
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}

	/// <summary>
	/// Unsubscribes itself, so only the first checkpoint event counts; the tutorial plays only if
	/// its story step hasn't been reached.
	/// </summary>
	private void OnCheckpointReached()
	{
		if (!StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.leagueCheckpointFTE, 1))
		{
			StartCoroutine(FTE());
		}
		leaguesProgressPanel.OnCheckpointReached -= OnCheckpointReached;
	}

	private void OnBackButton()
	{
		Exit();
	}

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
		if (leaguesProgressPanel != null)
		{
			// Also unsubscribed here, for the case where no checkpoint was ever reached.
			leaguesProgressPanel.OnCheckpointReached -= OnCheckpointReached;
			leaguesProgressPanel.Destroy();
		}
	}
}
