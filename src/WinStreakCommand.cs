/*
 * Runs the win streak screen after a game. It shows the league streak, waits for the end-of-game
 * navigation's next step, optionally collects rewards and waits again, then hides the panel and
 * exits. The navigation command passed to Create supplies each wait, and OnDestroy removes the
 * panel.
 */
using System.Collections;

public class WinStreakCommand : TypedBaseCommand<WinStreakCommand>
{
	private WinStreakPanel winStreakPanel;
	private EndOfGameNavCommand navCommand;
	
	public static WinStreakCommand Create(BaseCommand parent, EndOfGameNavCommand navCommand)
	{
		WinStreakCommand command = Create(parent);
		command.navCommand = navCommand;
		return command;
	}
	
	protected override void OnRun()
	{
		CreatePanel();
		
		StartCoroutine(WinStreak());
	}
	
	private IEnumerator WinStreak()
	{
		// Read once before anything is shown, so the reward step is decided up front.
		bool hasRewardsToCollect = EndOfGameLogic.HasWinStreakRewards;
		// Not awaited, so the display animation runs while the command waits for Next.
		StartCoroutine(winStreakPanel.DisplayLeagueStreak());
		yield return StartCoroutine(navCommand.WaitForNext());
		
		if(hasRewardsToCollect )
		{
			StartCoroutine(CollectRewards());
			yield return StartCoroutine(navCommand.WaitForNext());
		}
		
		StartCoroutine(ExitPanel());
	}
	
	private IEnumerator CollectRewards()
	{
		yield return StartCoroutine( winStreakPanel.CollectRewards() );
	}
	
	
	private IEnumerator ExitPanel()
	{
		// Exit only runs after both panel coroutines have finished.
		yield return StartCoroutine( winStreakPanel.CollectRewards() );
		yield return StartCoroutine(winStreakPanel.HideLeagueStreak());

		Exit();
	}	
	
	private void CreatePanel()
	{
		winStreakPanel = WinStreakPanel.Create();
		winStreakPanel.Init();
	}

	protected override void OnDestroy ()
	{
		if(winStreakPanel != null)
		{
			winStreakPanel.Destroy();
		}	
	}
	
	
}
