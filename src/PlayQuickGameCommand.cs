/*
 * Runs a quick, non-interactive game. It logs the sim start and runs a QuickGameSimCommand child.
 * If that succeeds, it hides the players, switches to the aerial camera, destroys the backdrop and
 * loader panels, and then runs a ConcludeGameCommand that receives this command's back-button
 * helper. The back button can open a quit confirmation while the command runs. A Yes sends an
 * abandon request for the active game, and if that request does not succeed the application is
 * restarted instead of exiting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gamelogic.Extensions;
using Fabric.Analytics;
using Baseball.DAO.Results;

public class PlayQuickGameCommand : TypedBaseCommand<PlayQuickGameCommand>
{
	private EndOfGameCommand			endGameCommand;
	private ConfirmationCommand			confirmationCommand;
	
	private BackdropPanel 	backdrop;
	private GameLoaderPanel gameLoader;
	private BackButtonHelper	backButtonHelper;
	private GameData gameData;

	public PlayQuickGameCommand()
	{
	}

	public static PlayQuickGameCommand Create(BaseCommand parent, BackdropPanel backdrop, GameLoaderPanel gameLoader, GameData gameData)
	{
		PlayQuickGameCommand command = TypedBaseCommand<PlayQuickGameCommand>.Create(parent);

		command.backdrop = backdrop;
		command.gameLoader = gameLoader;
		command.gameData = gameData;

		// The helper is attached to this command's game object and routes presses to OnBackButton.
		// The same helper is later handed to ConcludeGameCommand.
		command.backButtonHelper = BackButtonHelper.Create(command.gameObject, 0);
		command.backButtonHelper.OnPress += command.OnBackButton;
		
		return command;
	}
	
	protected override IEnumerator RunInternal()
	{
		EventLogic.LogGameSimStarted();
		
		QuickGameSimCommand skipSimulationGameCommand = TypedBaseCommand<QuickGameSimCommand>.Create(this);
		
		yield return StartCoroutine(skipSimulationGameCommand.RunAndWait());
		skipSimulationGameCommand.Destroy();
		
		// On failure the command returns before the camera, backdrop or loader are touched, so all
		// of them stay as they were.
		if (skipSimulationGameCommand.CommandResult == QuickGameSimCommand.Result.Failed)
		{
			yield break;
		}
		
		RenderObjectController.instance.playersEnabled = false;
		RenderObjectController.instance.ShowAerialCamera();
		
		// The backdrop and loader are destroyed only after a successful sim, once the aerial
		// camera has been requested.
		backdrop.Destroy();
		gameLoader.Destroy();
		
		ConcludeGameCommand concludeCommand = ConcludeGameCommand.Create(this, gameData, backButtonHelper);
		
		yield return StartCoroutine(concludeCommand.RunAndWait());
		concludeCommand.Destroy();
	}
	
	private IEnumerator ConfirmEndGame()
	{
		// Disabled while the prompt is open so a second press cannot start another confirmation.
		// It is re-enabled only on a No answer.
		backButtonHelper.enabled = false;
		
		confirmationCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Choice,
		                                				null, StringTable.GetExpandedString("platform.QuitGameMessage"),
		                                				StringTable.GetExpandedString("platform.QuitGame"), null, false);
		yield return StartCoroutine(confirmationCommand.RunAndWait());
		confirmationCommand.Destroy();
		
		if (confirmationCommand.Result == ConfirmationCommand.ConfirmationResult.Yes)
		{
			AbandonGameRequest abandonReq = new AbandonGameRequest();
			abandonReq.args.gameId = ApplicationSession.Instance.activeGameSession.id;
			InGameExecuteRequestCommand erc = InGameExecuteRequestCommand.Create(this, abandonReq, "Abandoning Game");
			yield return StartCoroutine(erc.RunAndWait());
			erc.Destroy();
			
			// If the abandon request does not succeed, the application restarts and the method
			// stops here, so the local cancel and Exit are skipped.
			if ( erc.CommandResult != InGameExecuteRequestCommand.Result.Success )
			{
				ApplicationCommand.instance.RestartApplication();
				yield break;
			}
			
			// When the response carries no result, only the resumable-game cancel and Exit run.
			if ( abandonReq.response.result != null )
			{
				ApplicationLogic.HandleAbandonGame(abandonReq.response.result);
			}
			
			erc.Destroy();
			
			ApplicationLogic.CancelResumableGame();
			
			Exit();
		}
		else
		{
			backButtonHelper.enabled = true;
		}
	}

	private void OnBackButton()
	{
		StartCoroutine(ConfirmEndGame());
	}
	
	/// <summary>
	/// Suspend and resume are passed on to the children, so a running sim, conclude step or prompt
	/// pauses with this command.
	/// </summary>
	protected override void OnSuspend()
	{
		SuspendChildCommands();
	}
	
	protected override void OnResume()
	{
		ResumeChildCommands();
	}
}
