/*
 * Shows the batter-versus-pitcher matchup panel during a play and handles its tooltip buttons in
 * an endless click loop. The owner drives it from outside: PrepareForBatting and
 * PrepareForNextPitch forward to the panel, and SetPlayOutcomeResult stores the outcome.
 * ShowPostHit then plays the post-hit batter data and skill procs from that outcome, so the
 * outcome must be set before ShowPostHit runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;

public class InGameMatchupCommand : TypedBaseCommand<InGameMatchupCommand>
{
	HUDCommand			hudCommand;
	InGameMatchupPanel	matchupPanel;
	PlayOutcomeResult	playOutcomeResult;

	public static InGameMatchupCommand Create(BaseCommand parent, HUDCommand hudCommand)
	{
		InGameMatchupCommand command = InGameMatchupCommand.Create (parent);
		command.hudCommand = hudCommand;
		return command;
	}
	
	protected override void OnRun()
	{
		this.matchupPanel = InGameMatchupPanel.Create();
		// The click loop is started before the intro, and StartCoroutine runs it up to its first
		// yield, so the listener already exists while the intro plays.
		StartCoroutine(Matchup());
		this.matchupPanel.PlayIntro();
	}

	public void SetPlayOutcomeResult(PlayOutcomeResult result)
	{
		playOutcomeResult = result;
	}

	public void PrepareForBatting()
	{
		matchupPanel.PrepareForBatting();
	}

	public void PrepareForNextPitch()
	{
		matchupPanel.PrepareForNextPitch();
	}

	public IEnumerator ShowPostHit()
	{
		if (DontShowPostHit()) yield break;
		yield return StartCoroutine(matchupPanel.ShowPostHitBatterData());
		yield return StartCoroutine(ShowPostHitProcs());
	}

	private bool DontShowPostHit()
	{
		// Foul balls, and outcomes without procs, show nothing after the hit.
		return playOutcomeResult.displayPitchOutcome == PitchOutcome.FoulBall || !playOutcomeResult.HasProcs();
	}

	private IEnumerator ShowPostHitProcs()
	{
		// Each flag starts true and is cleared only when its proc list exists, so a missing list
		// never holds up the wait; batting procs play on the panel and fielding procs through the
		// HUD command at the same time.
		bool fieldingProcsDone = true;
		bool battingProcsDone = true;
		if ( playOutcomeResult.skillBattingProcs != null)
		{
			battingProcsDone = false;
			StartCoroutine(matchupPanel.ShowPostHit(playOutcomeResult.skillBattingProcs, ()=>
		    {
				battingProcsDone = true;
			}));
		}
		if ( playOutcomeResult.skillFieldingProcs != null)
		{
			fieldingProcsDone = false;
			StartCoroutine(hudCommand.PlayProcs(playOutcomeResult.skillFieldingProcs, matchupPanel.EndPointLocator, ()=>
		    {
				fieldingProcsDone = true;
			}));
		}

		while(!fieldingProcsDone || !battingProcsDone)
		{
			yield return null;
		}
	}
	
	IEnumerator Matchup()
	{
		ClickListener click = matchupPanel.CreateClicklistener();
		// The loop has no exit and runs until the command stops it; either pitcher handedness
		// button opens or closes the same pitcher tooltip.
		while (true)
		{
			yield return StartCoroutine(click);
			
			GameObject clickTarget = click.Pop();

			if (clickTarget == matchupPanel.batterTooltipOpen.gameObject)
			{
				matchupPanel.ShowBatterTooltip();
			}
			if (clickTarget == matchupPanel.batterTooltipClose.gameObject)
			{
				matchupPanel.HideBatterTooltip();
			}

			if (clickTarget == matchupPanel.pitcherLHTooltipOpen.gameObject || clickTarget == matchupPanel.pitcherRHTooltipOpen.gameObject)
			{
				matchupPanel.ShowPitcherTooltip();
			}
			if (clickTarget == matchupPanel.pitcherLHTooltipClose.gameObject || clickTarget == matchupPanel.pitcherRHTooltipClose.gameObject)
			{
				matchupPanel.HidePitcherTooltip();
			}
		}
	}
		
	protected override void OnDestroy()
	{
		if (this.matchupPanel != null)
		{
			this.matchupPanel.Destroy();
		}
	}
}
