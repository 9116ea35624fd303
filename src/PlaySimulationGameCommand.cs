/*
 * Drives a simulated game in batches until the game is over or the arcade batter-up state is
 * reached. Each round asks the server to prepare a batch for the active game and loads it into
 * PlayLogic. It then runs one SimOutcomeCommand per remaining play, advancing on Continue and
 * leaving the batch on Interrupt. Uncommitted plays are sent through a GameServerCommand before
 * the loop checks again. A request, outcome or commit failure sets CommandResult to Failed and
 * stops; otherwise it stays Ok, the enum's default.
 */
using System.Collections;
using System.Collections.Generic;
using Gamelogic.Extensions;
using Fabric.Analytics;
using Baseball.DAO.Results;

public class PlaySimulationGameCommand : TypedBaseCommand<PlaySimulationGameCommand>
{
	public enum Result
	{
		Ok,
		Failed
	}
	
	public Result CommandResult { get; private set; }
	
	InGameTimeControlsCommand	timeControls;
	InGameSimulationPanel		simPanel;

	public static PlaySimulationGameCommand Create(BaseCommand parent, InGameTimeControlsCommand timeControls, InGameSimulationPanel simPanel)
	{
		PlaySimulationGameCommand command = TypedBaseCommand<PlaySimulationGameCommand>.Create(parent);
		
		command.timeControls = timeControls;
		command.simPanel = simPanel;
		
		return command;
	}
	
	protected override IEnumerator RunInternal()
	{
		// Time controls suspended earlier are resumed before any play runs.
		if ( timeControls.isSuspended )
			timeControls.Resume();
		
		while (!GameLogic.IsGameOver && !GameLogic.IsArcadeBatterUp)
		{
			PrepareGameSimRequest prepareRequest = new PrepareGameSimRequest();
			prepareRequest.args.gameId = ApplicationSession.Instance.activeGameSession.id;
			InGameExecuteRequestCommand inGameErc = InGameExecuteRequestCommand.Create(this, prepareRequest, "Advancing game...");
			
			yield return StartCoroutine(inGameErc.RunAndWait());
			inGameErc.Destroy();
			
			if (inGameErc.CommandResult == InGameExecuteRequestCommand.Result.Failure)
			{
				CommandResult = Result.Failed;
				yield break;
			}
			
			PlayLogic.NewBatch(prepareRequest.response.result);
			
			
			// An Interrupt result does not call NextPlay and leaves the batch.
			bool interrupted = false;
			while (!interrupted && PlayLogic.PlaysRemaining)
			{
				PlayLogic.PrePlayGameStateUpdate();
			
					
				SimOutcomeCommand simOutcome = SimOutcomeCommand.Create(this, timeControls, simPanel);
				yield return StartCoroutine(simOutcome.RunAndWait());
				simOutcome.Destroy();
			
				// Only Continue moves PlayLogic to the next play. Interrupt ends the inner loop
				// with the current play left in place.
				switch (simOutcome.CommandResult)
				{
				case SimOutcomeCommand.Result.Continue:
					PlayLogic.PostPlayGameStateUpdate();
					PlayLogic.NextPlay();
					break;
				case SimOutcomeCommand.Result.Failed:
					CommandResult = Result.Failed;
					yield break;
				case SimOutcomeCommand.Result.Interrupt:
					interrupted = true;
					break;
				}
			}
			
			// This runs after both a finished batch and an interrupt, so continued plays are
			// committed before the outer loop checks game-over again.
			if (PlayLogic.HasUncommittedPlays)
			{
				GameServerCommand serverCommand = TypedBaseCommand<GameServerCommand>.Create(this);
				yield return StartCoroutine(serverCommand.RunAndWait());
				serverCommand.Destroy();
				if ( serverCommand.Result == GameServerCommand.CommandResult.Failed )
				{
					CommandResult = Result.Failed;
					yield break;
				}
			}
		}
	}
}
