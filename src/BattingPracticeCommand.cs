using System;
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

/**
 *  Used in both Guided & Unguided batting FTE.
 *  Abstracts the pitch and results; allows FTEPanel to focus on messaging & backdrop.
 *
 *  Guided: Runs a sweet spot pitch that pauses for messaging, returns the simplified swing result
 *  Unguided: Runs a standard pitch without feedback messages, returns the simplified swing result
 */
public class BattingPracticeCommand : TypedBaseCommand<BattingPracticeCommand> {

	public enum State {
		Unguided, Guided
	}

	/* We need to support ready / contact actions. Use this to register anonymous functions (or share with FTE) */
	public Action OnReady = delegate { };
	public Action OnContact = delegate { };

	public FTESwingResult swingResult; /* How the swing in this round was resolved. */
	private FTEMessagePanel fteMessagePanel; /* The messaging we show to the user. */
	private FTESwingTrainingMenuPanel fteMenuPanel; /* The sweet spot menu-bar we display atop the scene */
	private ResolvePitchCommand resolvePitchCommand; /* Resolves the pitch with the BattingController */
	private PrepareArcadePitchResult pitchResult; /* Prepared outcome of the Pitch for the current batting session. */
	private State state;
	private bool hasReachedSweetSpot;

	public static BattingPracticeCommand CreateGuidedPractice(BaseCommand parent, FTEMessagePanel messagePanel) {
		BattingPracticeCommand guidedCommand = Create(parent, messagePanel);
		guidedCommand.state = BattingPracticeCommand.State.Guided;
		return guidedCommand;
	}

	public static BattingPracticeCommand CreateUnguidedPractice(BaseCommand parent, FTEMessagePanel messagePanel) {
		BattingPracticeCommand unguidedCommand = Create(parent, messagePanel);
		unguidedCommand.state = BattingPracticeCommand.State.Unguided;
		return unguidedCommand;
	}

	private static BattingPracticeCommand Create(BaseCommand parent, FTEMessagePanel messagePanel) {
		BattingPracticeCommand command = TypedBaseCommand<BattingPracticeCommand>.Create(parent);
		command.fteMessagePanel = messagePanel;
		return command;
	}

	protected override void OnRun() {
		RenderObjectController.instance.PrepareBatting();
		if(state == State.Guided) {
			pitchResult = FTEBattingParameters.CreateSweetSpotPitchResult();
			resolvePitchCommand = ResolvePitchCommand.Create(this, pitchResult);
			resolvePitchCommand.OnSweetSpot += this.OnSweetSpot;
			// Only the guided pitch intercepts input; the unguided pitch plays with no pauses or
			// messages.
			resolvePitchCommand.shouldExecutePressRelease = this.OnPressRelease;
			resolvePitchCommand.shouldExecutePress = this.OnPress;
		} else {
			pitchResult = FTEBattingParameters.CreateStandardPitchResult();
			resolvePitchCommand = ResolvePitchCommand.CreateWithoutFeedbackMessage(this, pitchResult);
		}
		StartCoroutine(Bat());
	}

	/// <summary>
	/// Any press hides the message and resumes a paused pitch; returning false stops the press from
	/// acting as a swing.
	/// </summary>
	private bool OnPress() {
		fteMessagePanel.HideMessage();
		resolvePitchCommand.ResumePitch();
		return false;
	}
	
	/// <summary>
	/// A release before the sweet spot pauses the pitch and warns the player, so the swing cannot
	/// be used early.
	/// </summary>
	private bool OnPressRelease() {
		if(!hasReachedSweetSpot) {
			fteMessagePanel.SetAndShowMessage(StringTable.GetExpandedString("fte.waitTillWeTellYouToSwing"));
			resolvePitchCommand.PausePitch();
			return false;
		}
		return true;
	}

	private IEnumerator Bat() {
		resolvePitchCommand.OnContact += OnContact;
		resolvePitchCommand.OnReady += OnReady;
		yield return StartCoroutine(resolvePitchCommand.RunAndWait());
		resolvePitchCommand.OnContact -= OnContact;
		resolvePitchCommand.OnReady -= OnReady;
		resolvePitchCommand.OnSweetSpot -= this.OnSweetSpot;
		// The pitch is resumed before destroy so a pause left over from guidance does not remain.
		resolvePitchCommand.ResumePitch();
		resolvePitchCommand.Destroy();
		// Reads the results after Destroy, so these fields must stay readable on the destroyed
		// command.
		swingResult = SimplifiedSwingResult(resolvePitchCommand);
		if(state == State.Unguided) {
			LogUnguidedAttempt(swingResult);
		} else {
			LogGuidedAttempt();
		}
		Exit();
	}

	private void OnSweetSpot() {
		// Unsubscribes on the first call so the pause and message happen only once per pitch.
		resolvePitchCommand.OnSweetSpot -= this.OnSweetSpot;
		resolvePitchCommand.PausePitch();
		fteMessagePanel.SetAndShowMessage(StringTable.GetExpandedString("fte.sweetSpot"));
		hasReachedSweetSpot = true;
	}

	/// <summary>
	/// Order matters: contact and take are checked first, then swipe, early release, timing, and
	/// finally a plain miss.
	/// </summary>
	private FTESwingResult SimplifiedSwingResult(ResolvePitchCommand resolvePitchCommand) {
		if(resolvePitchCommand.batterAction == ResolvePitchCommand.BatterAction.Contact) {
			return FTESwingResult.Hit;
		} else if(resolvePitchCommand.batterAction == ResolvePitchCommand.BatterAction.Take) {
			return FTESwingResult.NoSwing;
		} else if(resolvePitchCommand.swipeDetected) {
			return FTESwingResult.Swipe;
		} else if(resolvePitchCommand.swungBeforePitch) {
			return FTESwingResult.QuickRelease;
		} else if(resolvePitchCommand.missReason == "Early") {
			return FTESwingResult.Early;
		} else if(resolvePitchCommand.missReason == "Late") {
			return FTESwingResult.Late;
		} else {
			return FTESwingResult.Miss;
		}
	}

	private void LogGuidedAttempt() {
		EventLogic.LogBattingTutorialEvent(EventLogic.EventName.BattingTutorialGuidedHit);
	}

	private void LogUnguidedAttempt(FTESwingResult swingResult) {
		if(swingResult == FTESwingResult.Hit) {
			EventLogic.LogBattingTutorialEvent(EventLogic.EventName.BattingTutorialUnguidedHit);
		} else {
			EventLogic.LogBattingTutorialMissedToHitUnguided(swingResult.ToString());
		}
	}
}
