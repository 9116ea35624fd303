/*
 * Shows the end-of-game scorecard, lets the player open a details view or either team's page from
 * it, and leaves once the navigation command reports Next. Score starts ShowScore as a parallel
 * coroutine and waits only on Next. ShowScore builds the panels, logs the game end, reports stats
 * and then loops on clicks. ExitPanel plays the scorecard's exit before ending the command, and
 * OnDestroy destroys whichever panels were created.
 */
using UnityEngine;
using System.Collections;

// ----------------------------------------------------------------------------

public class EndOfGameScorecardCommand : TypedBaseCommand<EndOfGameScorecardCommand>
{
	Baseball.DAO.Game.Game CurrentGame { get { return ApplicationSession.Instance.activeGameSession.game; } }

	EndOfGameScoreHeaderPanel scoreHeaderPanel;
	EndOfGameScorePanel scorecardPanel;
	EndOfGameDetailsPanel	detailsPanel;
	EndOfGameNavCommand		navCommand;
	BackButtonHelper		backButtonHelper;

	// ------------------------------------------------------------------------

	public static EndOfGameScorecardCommand Create(BaseCommand parent, BackButtonHelper backButtonHelper, EndOfGameNavCommand navCommand)
	{
		EndOfGameScorecardCommand command = Create(parent);
		command.navCommand = navCommand;
		command.backButtonHelper = backButtonHelper;
		return command;
	}

	protected override void OnRun()
	{
		navCommand.UseCollectSound(false);
		StartCoroutine(Score());
	}

	IEnumerator Score()
	{
		// Not yielded, so the click loop runs alongside this coroutine while it waits for Next.
		StartCoroutine(ShowScore());

		yield return StartCoroutine(navCommand.WaitForNext());
		StartCoroutine(ExitPanel());
	}

	IEnumerator ShowScore()
	{
		scoreHeaderPanel = EndOfGameScoreHeaderPanel.Create();
		scoreHeaderPanel.Init();
		scoreHeaderPanel.Hide(true);	//going to start the event coming to this scorecard

		scorecardPanel = EndOfGameScorePanel.Create();
		scorecardPanel.Init();

        EventLogic.LogGamePlayGameEnd();
        SubmitStatsToAchievementManager();

		ClickListener click = scorecardPanel.CreateClicklistener();
		while(true)
		{
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();

			// The scorecard is hidden on any click and shown again at the end of the loop once the
			// chosen view closes.
			scorecardPanel.Hide(true);

			if(clickTarget.name == "ButtonDetails")
			{
				// The Next button is hidden and the header is shown while details are open; the
				// Next button comes back after ShowDetails ends.
				StartCoroutine(navCommand.HideNextButton());
				scoreHeaderPanel.Hide(false);

				yield return StartCoroutine(ShowDetails());

				StartCoroutine(navCommand.ShowNextButton());
			}
			if(clickTarget.gameObject == scorecardPanel.awayTeamObject)
			{
				// Waits for the team page to finish before destroying it; the home-team branch
				// below does the same with the home team's id.
				OpponentTeamCommand opponentCommand = OpponentTeamCommand.Create(this, CurrentGame.awayTeam.teamId, OpponentTeamCommand.PermissionFlags.None);
				yield return StartCoroutine(opponentCommand.RunAndWait());
				opponentCommand.Destroy();
			}
			if(clickTarget.gameObject == scorecardPanel.homeTeamObject)
			{
				OpponentTeamCommand opponentCommand = OpponentTeamCommand.Create(this, CurrentGame.homeTeam.teamId, OpponentTeamCommand.PermissionFlags.None);
				yield return StartCoroutine(opponentCommand.RunAndWait());
				opponentCommand.Destroy();
			}

			scorecardPanel.Hide(false);
			scoreHeaderPanel.Hide(true);
		}
	}

    void SubmitStatsToAchievementManager()
    {
        Baseball.DAO.Results.TeamResult team = ApplicationSession.Instance.activeUser.team;
        AchievementManager.instance.ReportScore("Hits", team.stats.hits);
        AchievementManager.instance.ReportScore("Earnings", team.stats.earnings);
    }

	IEnumerator ShowDetails()
	{
		detailsPanel = EndOfGameDetailsPanel.Create();
		detailsPanel.Init(GameLogic.UserTeam, GameLogic.OpponentTeam);

		ClickListener click = detailsPanel.CreateClicklistener();
		// A device back press is treated like tapping close.
		click.backButtonTarget = detailsPanel.closeButton.gameObject;
		// The shared back-button helper stays off until the close path below turns it on again.
		backButtonHelper.enabled = false;

		while(true)
		{
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();
			if(clickTarget == detailsPanel.closeButton.gameObject || clickTarget == click.backButtonTarget)
			{
				detailsPanel.Destroy();
				backButtonHelper.enabled = true;
				yield break;
			}
		}
	}

	IEnumerator ExitPanel()
	{
		yield return StartCoroutine(scorecardPanel.ExitPanel());
		Exit();
	}

	protected override void OnDestroy()
	{
		if(scorecardPanel != null)
			scorecardPanel.Destroy();

		if (detailsPanel != null)
			detailsPanel.Destroy();

		if (scoreHeaderPanel != null)
			scoreHeaderPanel.Destroy();
	}
}
