/*
 * Runs one simulated play and reports whether the game should continue. It logs sim outcomes once
 * per new inning frame and starts a background listener that turns taps on either team panel into
 * timeout requests. It then prepares the play and introduces the batter. A pause can come from the
 * time controls, a pitcher warning, an umpire substitution or a manager intervention. A pause
 * opens either the tapped team's view or the bench coach, and the bench coach can end the command
 * as Failed or Interrupt before results are shown. CommandResult stays Continue, the enum's
 * default, unless that branch sets it.
 */
using UnityEngine;
using System.Collections;

public class SimOutcomeCommand : TypedBaseCommand<SimOutcomeCommand> {
    public enum Result {
        Continue,
        Interrupt,
        Failed,
    }

    private InGameTimeControlsCommand timeControls;
    private InGameSimulationPanel simPanel;
    /// <summary>
    /// Remembers the inning frame last logged, so LogPlaySimOutcomes fires when the frame changes
    /// rather than on every play of the same frame.
    /// </summary>
    private InningFrame lastEventInningFrame;

    public SimOutcomeCommand.Result CommandResult { get; private set; }

    public static SimOutcomeCommand Create(BaseCommand parent, InGameTimeControlsCommand timeControls, InGameSimulationPanel simPanel) {
        SimOutcomeCommand result = TypedBaseCommand<SimOutcomeCommand>.Create(parent);

        result.timeControls = timeControls;
        result.simPanel = simPanel;

        return result;
    }

    protected override IEnumerator RunInternal()
    {
        if(PlayLogic.CurrentPlay.inningFrame != lastEventInningFrame)
        {
            lastEventInningFrame = PlayLogic.CurrentPlay.inningFrame;
            EventLogic.LogPlaySimOutcomes();
        }

        // Started without waiting and looping forever, so a tap on either team panel can request a
        // timeout at any point during the play.
        StartCoroutine(TeamSelection());

        yield return StartCoroutine(simPanel.PreparePlay());

        yield return StartCoroutine(simPanel.IntroduceBatter());

        // Several sources can turn the pause on. Once true, it stays true.
        bool requestPause = timeControls.WantsPause;

        if(GameLogic.ShowPitcherWarning)
        {
            requestPause = true;
        }

        if(GameLogic.ShowUmpire)
        {
            var umpireCommand = UmpireCommand.Create(this, timeControls, simPanel);
            yield return StartCoroutine(umpireCommand.RunAndWait());
            umpireCommand.Destroy();
            // The umpire command is destroyed before its result is read. That result decides
            // whether a substitution forces a pause.
            if(umpireCommand.result == UmpireCommand.Result.Substitute)
            {
                requestPause = true;
            }
        }

        // Interventions are only checked when nothing else asked for a pause. A manager message is
        // therefore never shown on top of a pitcher warning, an umpire substitution or a
        // time-controls request.
        if (!requestPause)
        {
            var intervention = InterventionLogic.ManagerHasSomethingToSay();
            if(intervention != null)
            {
                requestPause = true;

                var interventionCommand = BatterInterventionCommand.Create(this, intervention);
                yield return StartCoroutine(interventionCommand.RunAndWait());
                interventionCommand.Destroy();
            }
        }


        if(requestPause) {
            timeControls.CallTimeout();
            timeControls.HideSpeedControls();

            // A tapped away or home team opens that team's view with no permissions. Any other
            // pause request opens the bench coach. Every branch breaks up the huddle afterwards.
            switch(timeControls.PauseRequested) {
                case InGameTimeControlsCommand.PauseRequest.AwayTeam: {
                    OpponentTeamCommand teamViewCommand = OpponentTeamCommand.Create(this, GameLogic.AwayTeam.teamId, timeControls, OpponentTeamCommand.PermissionFlags.None);
                    yield return StartCoroutine(teamViewCommand.RunAndWait());
                    teamViewCommand.Destroy();
                    timeControls.BreakUpHuddle();
                    break;
                }

                case InGameTimeControlsCommand.PauseRequest.HomeTeam: {
                    OpponentTeamCommand teamViewCommand = OpponentTeamCommand.Create(this, GameLogic.HomeTeam.teamId, timeControls, OpponentTeamCommand.PermissionFlags.None);
                    yield return StartCoroutine(teamViewCommand.RunAndWait());
                    teamViewCommand.Destroy();
                    timeControls.BreakUpHuddle();
                    break;
                }
                default: {
                    BenchCoachCommand benchCoachCommand = BenchCoachCommand.Create(this, simPanel, timeControls);
                    yield return StartCoroutine(benchCoachCommand.RunAndWait());
                    benchCoachCommand.Destroy();
                    timeControls.BreakUpHuddle();

                    // Failed maps to Failed and OmitOutcome maps to Interrupt. Both leave before
                    // ShowPlayResults. Any other bench coach result falls through and the play's
                    // results are shown.
                    switch(benchCoachCommand.result) {
                        case BenchCoachCommand.Result.Failed: {
                            CommandResult = SimOutcomeCommand.Result.Failed;
                            yield break;
                        }

                        case BenchCoachCommand.Result.OmitOutcome: {
                            CommandResult = SimOutcomeCommand.Result.Interrupt;
                            yield break;
                        }
                    }
                    break;
                }
            }

        }

        yield return StartCoroutine(simPanel.ShowPlayResults(PlayLogic.CurrentPlay, false));
    }

    /// <summary>
    /// Only the two team info panels are attached. Any click that is not the away panel is treated
    /// as the home team, so tapping the home panel requests a HomeTeam pause.
    /// </summary>
    private IEnumerator TeamSelection() {
        ClickListener click = new ClickListener();
        click.Attach(simPanel.awayTeamInfo);
        click.Attach(simPanel.homeTeamInfo);

        while(true) {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();
            timeControls.RequestTimeout(clickTarget == simPanel.awayTeamInfo ? InGameTimeControlsCommand.PauseRequest.AwayTeam :  InGameTimeControlsCommand.PauseRequest.HomeTeam);
        }
    }
}
