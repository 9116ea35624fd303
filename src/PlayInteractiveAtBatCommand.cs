/*
 * Plays one user-controlled at-bat against the server, pitch by pitch. Setup pauses the shared
 * time controls, may show an up-to-bat intro, starts the HUD and matchup commands, and tweens the
 * camera to the batting view. Each pitch then follows the same path: a prepare request, a
 * ResolvePitchCommand that plays it out, and a resolve request whose result GameLogic applies.
 * Pitches repeat until the server ends the at-bat, three outs are reached, or the game is over. A
 * failed request sets CommandResult to Failed, which PlayBallCommand reads to stop the game.
 * Teardown returns to the aerial camera and the simulation panel.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayInteractiveAtBatCommand : TypedBaseCommand<PlayInteractiveAtBatCommand> {
	public enum Result {
		Ok,
		Failed
	}

	private const float kTransitionTime = 1f;
	private const float kBatterIntroDelay = 0.5f;
	/// <summary>
	/// With step-up shown, the batter intro takes 0.5 + 4 = 4.5 seconds, compared with the plain
	/// 1-second camera transition.
	/// </summary>
	private const float kBatterIntroTime = 4f;

	public Result CommandResult {
		get;
		private set;
	}

	private HUDCommand hudCommand;
	private ResolvePitchCommand resolvePitchCommand;
	private InGameTimeControlsCommand timeControls;
	private InGameMatchupCommand matchupCommand;
	private InGameSimulationPanel simPanel;

	/// <summary>
	/// Not assigned here. Each pitch uses its own local prepareResult.
	/// </summary>
	private Baseball.DAO.Results.PrepareArcadePitchResult result;

	public static PlayInteractiveAtBatCommand Create(BaseCommand parent, InGameTimeControlsCommand timeControls, InGameSimulationPanel simPanel) {
		PlayInteractiveAtBatCommand c = Create(parent);

		c.timeControls = timeControls;
		c.simPanel = simPanel;

		return c;
	}

	protected override IEnumerator RunInternal() {
		GameSession session = ApplicationSession.Instance.activeGameSession;

		GameLogic.IncrementArcadeAtBats();
		
		timeControls.Suspend();

		// Update panel info if user is taking over
		yield return StartCoroutine(simPanel.PreparePlay());

		// The up-to-bat screen plays only for team level 2 or below. The first-at-bat tutorial
		// flag is set whenever ShowPlayerUpToBat returns true, even if the screen was skipped.
		if (PlayLogic.ShowPlayerUpToBat(true)) {
			if (UserLogic.TeamLevel <= 2) {
				PlayerUpToBatCommand playerUpToBatCommand = PlayerUpToBatCommand.Create(this);
				yield return StartCoroutine(playerUpToBatCommand.RunAndWait());
				playerUpToBatCommand.Destroy();
			}

			StoryProgressHelper.SetInt(StoryProgressKeys.SimFirstAtBatFTE, 1);
		}

		yield return StartCoroutine(simPanel.IntroduceBatter());

		// Make volume overriding clear
		MusicCommand.Instance.SetVolume(MusicCommand.kAtBatMusicVolume, true);

		hudCommand = HUDCommand.Create(this);
		hudCommand.Run();

		// Prepare physical match up
		RenderObjectController.instance.jumbotronController.ShowCurrentUI();
		RenderObjectController.instance.jumbotronController.SetLineupPanel(simPanel);
		simPanel.Hide(true);

		RenderObjectController.instance.PreparePlay();
		RenderObjectController.instance.UpdateCameraPose(CameraTransforms.Id.Jumbotron);

		// Wait for one frame to prevent the batter from animating directly to step up to plate
		yield return null;

		RenderObjectController.instance.TweenCameraToPose(RenderObjectController.instance.GetBattingCameraId(), kTransitionTime);

		matchupCommand = InGameMatchupCommand.Create(this, hudCommand);
		matchupCommand.Run();
		
		// Step-up to plate needs the BattingControl experiment, and is then shown on about half of
		// non-fast at-bats.
		if (ExperimentLogic.BattingControl && ShowStepUpToPlate()) {
			yield return StartCoroutine(StepUpToPlate());
		}
		else {
			yield return new WaitForSeconds(kTransitionTime);
		}

		RenderObjectController.instance.batterController.bigHitActive = session.HomeRunMeterActive;

		Baseball.DAO.Game.PlaySummary play = null;

		bool isAtBat = true;
		// True only for the first pitch of this at-bat. It is cleared at the end of each loop
		// pass.
		bool initialAtBat = true;

		while (isAtBat) {
			////////////////////////////////////////////////////////////////
			//
			// Request new random pitch/arcadePitch
			//

			PrepareArcadePitchRequest preparePitch = new PrepareArcadePitchRequest();
			preparePitch.args.gameId = ApplicationSession.Instance.activeGameSession.id;

			InGameExecuteRequestCommand inGameErc = InGameExecuteRequestCommand.Create(this, preparePitch,
				"Preparing pitch...");
			yield return StartCoroutine(inGameErc.RunAndWait());
			inGameErc.Destroy();

			if (inGameErc.CommandResult != InGameExecuteRequestCommand.Result.Success) {
				CommandResult = Result.Failed;
				yield break;
			}

			// The boost handler is attached for each pitch and removed in OnReady. Because of
			// that, boost can only be pressed while the batting UI waits for the pitch.
			hudCommand.OnBoost += OnClickBoost;

			hudCommand.ShowBattingUI();

			Baseball.DAO.Results.PrepareArcadePitchResult prepareResult = (Baseball.DAO.Results.PrepareArcadePitchResult)preparePitch.response.result;

			////////////////////////////////////////////////////////////////
			//
			// Play out pitch
			//

			resolvePitchCommand = ResolvePitchCommand.Create(this, prepareResult, matchupCommand);
			resolvePitchCommand.initialAtBat = initialAtBat;
			resolvePitchCommand.OnReady += delegate () {
				hudCommand.OnBoost -= OnClickBoost;

				hudCommand.HideBattingUI();
			};

			yield return StartCoroutine(resolvePitchCommand.RunAndWait());
			resolvePitchCommand.Destroy();


			////////////////////////////////////////////////////////////////
			//
			// Make sure play outcome matches server
			//

			ResolveArcadePitchRequest resolveArcade = new ResolveArcadePitchRequest();
			resolveArcade.args.gameId = ApplicationSession.Instance.activeGameSession.id;
			// The outcome chosen during local playback is sent back, and the server's result is
			// applied next. The server therefore decides the real game state.
			resolveArcade.args.pitchOutcomeId = resolvePitchCommand.playOutcome.id;
			resolveArcade.args.useHomerunMeter = session.HomeRunMeterActive;
			resolveArcade.args.attemptSteal2b = resolvePitchCommand.attemptSteal2b;
			resolveArcade.args.attemptSteal3b = resolvePitchCommand.attemptSteal3b;

			inGameErc = InGameExecuteRequestCommand.Create(this, resolveArcade,
				"Advancing game...");
			yield return StartCoroutine(inGameErc.RunAndWait());
			inGameErc.Destroy();

			if (inGameErc.CommandResult != InGameExecuteRequestCommand.Result.Success) {
				CommandResult = Result.Failed;
				yield break;
			}

			Baseball.DAO.Results.ResolveArcadePitchResult resolveResult = (Baseball.DAO.Results.ResolveArcadePitchResult)resolveArcade.response.result;
			GameLogic.HandleResolvePitch(resolveResult);

			play = resolveResult.playSummary;

			//
			// Update state, HUD
			//

			hudCommand.ShowPlayResults(play);

			// For example, a play that leaves outCount at 3 ends the at-bat even if endsAtBat is
			// false. Because isAtBat starts true, the loop runs at least once, so play is non-null
			// after it unless a request failed.
			isAtBat = !(resolveResult.endsAtBat || play.outCount == 3 || resolveResult.IsGameOver);
			
			// Between pitches of the same at-bat, the panel and jumbotron are refreshed at once,
			// and batting is reset for the next pitch.
			if (isAtBat) {
				simPanel.ShowPlayResultsImmediately(play);
				RenderObjectController.instance.PrepareBatting();

				RenderObjectController.instance.jumbotronController.ShowLineup();
			}

			initialAtBat = false;
		}

		RenderObjectController.instance.batterController.bigHitActive = false;
		GameLogic.SetHomerunMeterForAtBat(false);

		// Transition back to aerial camera, finish off HUD
		RenderObjectController.instance.playersEnabled = false;
		RenderObjectController.instance.ShowAerialCamera();

		matchupCommand.Destroy();
		matchupCommand = null;

		hudCommand.Destroy();
		hudCommand = null;

		// Enable jumbotron
		RenderObjectController.instance.jumbotronController.SetLineupPanel(null);
		RenderObjectController.instance.jumbotronController.ShowLineup();

		MusicCommand.Instance.SetVolume(MusicCommand.kSimulationVolume, true);
		simPanel.Hide(false);
		// The last play of the at-bat is shown on the simulation panel before arcade takeover is
		// cleared.
		yield return StartCoroutine(simPanel.ShowPlayResults(play, true));
		PlayLogic.ClearArcadeTakeOver();
	}
	
	private bool ShowStepUpToPlate() {
		// Fast simulation speed never shows the step-up. Otherwise Random.value, which lies in [0,
		// 1], gives a 50 percent chance.
		if (UserLogic.GetSimSpeed() == GameSession.SimSpeeds.Fast) {
			return false;
		}
		
		return UnityEngine.Random.value < 0.5f;
	}
	
	private IEnumerator StepUpToPlate() {
		yield return new WaitForSeconds(kBatterIntroDelay);

		RenderObjectController.instance.batterController.StepUpToPlate();

		yield return new WaitForSeconds(kBatterIntroTime);
	}

	/// <summary>
	/// HUD and pitch playback are both suspended while the purchase runs. OnCompleteBoost resumes
	/// them.
	/// </summary>
	private void OnClickBoost() {
		hudCommand.Suspend();
		resolvePitchCommand.Suspend();

		StartCoroutine(HandleBoost());
	}

	private IEnumerator HandleBoost() {
		CurrencyType currencyType = UserLogic.GetPlayerBattingBoostCurrency;
		// The affordability check uses the boost currency, but the insufficient-funds screen
		// always shows Premium. Either way, play resumes afterwards without a boost.
		if (!UserLogic.CheckCanAffordPremiumPurchase(ApplicationLogic.PlayerBoostDef.price, currencyType)) {
			InsufficientFundsCommand fundsCommand = InsufficientFundsCommand.Create(this, CurrencyType.Premium);
			yield return StartCoroutine(fundsCommand.RunAndWait());
			fundsCommand.Destroy();

			OnCompleteBoost();
			
			yield break;
		}
		else {
			PurchasePlayerBattingBoostRequest battingBoostRequest = new PurchasePlayerBattingBoostRequest();
			battingBoostRequest.args.gameId = ApplicationSession.Instance.activeGameSession.id;
			battingBoostRequest.args.currencyType = currencyType;

			InGameExecuteRequestCommand erc = InGameExecuteRequestCommand.Create(this, battingBoostRequest, "Purchasing Player Boost");
			yield return StartCoroutine(erc.RunAndWait());
			erc.Destroy();

			if (erc.CommandResult == InGameExecuteRequestCommand.Result.Success) {
				GameLogic.HandlePurchasePlayerBoost(battingBoostRequest.response.result);

				// The purchase response carries a replacement arcade pitch, which is pushed into
				// the pitch command still in progress.
				resolvePitchCommand.UpdateArcadePitch(battingBoostRequest.response.result.arcadePitch);
				
				OnCompleteBoost();
			}
			else {
				CommandResult = Result.Failed;
				Exit();
				yield break;
			}
		}
	}

	private void OnCompleteBoost() {
		hudCommand.Resume();
		hudCommand.UpdateBoostUI();

		resolvePitchCommand.Resume();
	}

	/// <summary>
	/// Only finds live children after an early exit, because the normal path destroys and nulls
	/// both.
	/// </summary>
	protected override void OnDestroy() {
		if (hudCommand != null) {
			hudCommand.Destroy();
		}

		if (matchupCommand != null) {
			matchupCommand.Destroy();
		}
	}
}
