/*
 * Plays back a Play's scene timeline one frame at a time from Update, starting at playTime when
 * the command runs. By default it completes once the timeline time reaches the play's length. The
 * Flags bits can be combined: ProcessInput adds keyboard scrubbing, IgnoreLength keeps it running
 * past the end, and FadeToBlack adds a black camera. Stolen-base messages from the play are shown
 * as one umpire call at a time, and a new call or any seek replaces the old one.
 */
using UnityEngine;

using System;

public class PlayOutcomeCommand : TypedBaseCommand<PlayOutcomeCommand> {
	[Flags]
	public enum Flags {
		None        = 0,
		ProcessInput= 1,
		IgnoreLength= 2,
		FadeToBlack = 4
	}
	
	private enum Action {
		None,
		BackLong,
		BackShort,
		ForwardShort,
		ForwardLong,
		Exit,
		Restart
	}
	
	/// <summary>
	/// sceneTime and fieldTime mirror the two timeline clocks after each Update. playTime is the
	/// start time used on run and on restart.
	/// </summary>
	public float sceneTime;
	public float fieldTime;
	public float playTime;
	
	private Play play;
	private Flags flags;
	private Camera cam;

	private InGameMessageCommand messageCommand;
	private InGameMatchupCommand matchupCommand;

	public static PlayOutcomeCommand Create(BaseCommand parent, Play play, Flags flags = Flags.None) {
		return CreateCommand(parent, play, flags);
	}
	
	public static PlayOutcomeCommand Create(BaseCommand parent, Play play, InGameMatchupCommand matchupCommand, Flags flags = Flags.None) {
		PlayOutcomeCommand c = CreateCommand(parent, play, flags);

		c.matchupCommand = matchupCommand;

		return c;
	}

	private static PlayOutcomeCommand CreateCommand(BaseCommand parent, Play play, Flags flags) {
		PlayOutcomeCommand c = Create(parent);

		c.play = play;
		c.flags = flags;

		return c;
	}

	protected override void OnRun() {
		play.messageCallback = HandleMessage;

		if ((flags & Flags.FadeToBlack) != 0) {
			GameObject camGO = new GameObject("Camera");
			camGO.transform.parent = transform;
			
			cam = camGO.AddComponent<Camera>();
			cam.backgroundColor = Color.black;
			cam.clearFlags = CameraClearFlags.Color;
			// Depth 10 with a culling mask of 0 draws nothing but a black clear, on top of
			// lower-depth cameras.
			cam.depth = 10;
			cam.cullingMask = 0;
		}

		Play(playTime);
	}
	
	private void Update() {
		// Input is handled before the length check, so a seek made this frame takes effect before
		// completion is tested.
		if ((flags & Flags.ProcessInput) != 0) {
			ProcessInput();
		}

		bool complete = play.sceneTimeline.time >= play.length;
		if ((flags & Flags.IgnoreLength) == 0 && complete) {
			NotifyComplete();
			return;
		}
		
		// The camera is switched on only when the timeline has passed its length. Without
		// IgnoreLength the command completes and returns first, so the fade to black only shows
		// when IgnoreLength is set.
		if ((flags & Flags.FadeToBlack) != 0) {
			cam.enabled = complete;
		}
		
		play.sceneTimeline.Update();
		sceneTime = play.sceneTimeline.time;
		fieldTime = play.fieldTimeline.time;
	}
	
	private void ProcessInput() {
		Action action = GetAction();
		
		switch (action) {
		case Action.None:
			break;
		case Action.Exit:
			NotifyComplete();
			break;
		// Restart seeks back to playTime, not to zero.
		case Action.Restart:
			Play(playTime);
			break;
		// Only the four stepping actions reach here. For example, at scene time 2.0, Shift+Left
		// seeks to 1.0 and Right alone seeks to 2.25.
		default:
			Play(play.sceneTimeline.time + GetTimeStep(action));
			break;
		}
	}
	
	private float GetTimeStep(Action action) {
		switch (action) {
		case Action.BackLong:
			return -1f;
		case Action.BackShort:
			return -0.25f;
		case Action.ForwardShort:
			return 0.25f;
		case Action.ForwardLong:
			return 1f;
		}
		
		return 0f;
	}
	
	private Action GetAction() {
		// Shift picks the 1-second step over the 0.25-second one. Q and Home are checked first, so
		// they win if pressed in the same frame as an arrow.
		bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
		
		if (Input.GetKeyDown(KeyCode.Q)) {
			return Action.Exit;
		}
		if (Input.GetKeyDown(KeyCode.Home)) {
			return Action.Restart;
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			if (shift) {
				return Action.BackLong;
			}
			return Action.BackShort;
		}
		if (Input.GetKeyDown(KeyCode.RightArrow)) {
			if (shift) {
				return Action.ForwardLong;
			}
			return Action.ForwardShort;
		}
		
		return Action.None;
	}

	private void Play(float time) {
		DestroyMessageCommand();

		// Every seek, including the first play, restarts the matchup's post-hit display.
		if (matchupCommand != null) {
			this.StartCoroutine(matchupCommand.ShowPostHit());
		}

		play.sceneTimeline.Play(time, Timeline.Flags.None);
	}

	private void HandleMessage(PlayOutcome outcome) {
		DestroyMessageCommand();

		// Only StolenBase counts as safe. Every other outcome shows the out call in the
		// caught-stealing colour.
		bool success = outcome == PlayOutcome.StolenBase;

		string message = success ? BaseballStrings.umpireSafe : BaseballStrings.umpireOut;
		Color color = success ? ColorHelper.outcomeGreen : ColorHelper.caughtStealing;
		
		messageCommand = InGameMessageCommand.Create(this, message, color, true);
		messageCommand.OnComplete += HandleMessageCommandComplete;
		messageCommand.Run();
	}

	private void HandleMessageCommandComplete(BaseCommand c) {
		DestroyMessageCommand();
	}

	private void DestroyMessageCommand() {
		if (messageCommand != null) {
			messageCommand.Destroy();
			messageCommand = null;
		}
	}
}
