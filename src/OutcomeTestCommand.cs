/*
 * Repeatedly stages one scripted baseball play after another for testing. It first loads the
 * client if needed, prepares the mock game and render objects, and stops any playing music. It
 * then loops forever. Each pass pushes the inspector's base runners and handedness into the mock
 * logic, readies the batter, and builds a two-seam fastball trajectory plus an outcome chosen by
 * the result field. It then runs a PlayOutcomeCommand until that command finishes. Every outcome
 * factory shares SetRunnerResults, which moves each occupied base forward a fixed number of bases,
 * capped at home.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Baseball;
using Baseball.DAO.Results;
using Object = UnityEngine.Object;


public class OutcomeTestCommand : TypedBaseCommand<OutcomeTestCommand>
{
	/// <summary>
	/// Random picks from a list in GetRandomPlayOutcome; every other value maps to its own factory
	/// method in GetPlayOutcome.
	/// </summary>
	public enum Result
	{
		Random,
		Strike,
		Ball,
		FoulBall,
		FieldingOut,
		SacrificeFly,
		DoublePlay,
		Error,
		Single,
		Double,
		Triple,
		HomeRun,
	}

	/// <summary>
	/// None turns off the steal attempt; Failure and Success only matter on plays that move runners
	/// zero bases.
	/// </summary>
	public enum StealResult
	{
		None,
		Failure,
		Success,
	}

	public Result result = Result.Single;
	public bool isPlayerOnFirst = true;
	public bool isPlayerOnSecond;
	public bool isPlayerOnThird;
	public bool enableBigHit;
	public bool enableFadeToBlack = true;
	public PlayerHandedness batterHandedness = PlayerHandedness.Right;
	public PlayerHandedness pitcherHandedness = PlayerHandedness.Right;
	/// <summary>
	/// Seconds waited after PrepareBatting and again after Ready, so each pass spends twice this
	/// before the pitch is built.
	/// </summary>
	public float idleAndPitchDelay;
	public StealResult steal2bResult = StealResult.None;

	/// <summary>
	/// Lets GetRandomPlayOutcome keep the factory methods in a list and call one by index.
	/// </summary>
	private delegate PlayOutcomeResult OutcomeFactoryMethod();
	private GameObject target;

	protected override void OnRun()
	{
		Load();
	}


	void Load()
	{
		StartCoroutine(LoadAux());
	}

	IEnumerator LoadAux()
	{
		// Client loading runs only when it has not happened yet; the command is destroyed once it
		// has finished.
		if (!LoadClientCommand.isLoaded)
		{
			LoadClientCommand lcc = LoadClientCommand.Create(this);
			yield return StartCoroutine(lcc.RunAndWait());
			lcc.Destroy();
		}
		
		// Make sure mock game is set up because we are using mock data
		MockGameLogic.PrepareGame();
		
		// Render objects are loaded after PrepareGame, so they are created against the mock game
		// state.
		LoadRenderObjectsCommand lroc = LoadRenderObjectsCommand.Create(this);
		yield return StartCoroutine(lroc.RunAndWait());
		lroc.Destroy();
		
		if(MusicCommand.Instance != null && MusicCommand.Instance.IsPlaying)
		{
			MusicCommand.Instance.StopMusic();
		}

		CameraHelper.Instance.ToggleUICameraCulling(true);

		// The loop has no exit, so plays repeat until the coroutine is stopped.
		while (true)
		{
			// Applied on every pass, so edits to these fields take effect on the next play.
			MockGameLogic.UpdateGameState(isPlayerOnFirst, isPlayerOnSecond, isPlayerOnThird);
			MockGameLogic.ForceHandedness(batterHandedness, pitcherHandedness);

			// Set before PrepareBatting and Ready so the batter prepares with the current big-hit
			// setting.
			RenderObjectController.instance.batterController.bigHitActive = enableBigHit;
			RenderObjectController.instance.PrepareBatting();
			
			yield return new WaitForSeconds(idleAndPitchDelay);
			
			RenderObjectController.instance.batterController.Ready(enableBigHit);

			yield return new WaitForSeconds(idleAndPitchDelay);

			// Test with a regular fast ball.
			PitchTrajectory pitchTrajectory = CreateRandomPitchTrajectory(PitchType.TwoSeamFastball, 60.0f);

			// Get the outcome of the play.  Pick from available event types only.
			PlayOutcomeResult playOutcomeResult = GetPlayOutcome();

			// Reads PlayLogic's runner state, as set by UpdateGameState above, rather than the
			// isPlayerOnFirst field.
			bool attemptSteal2b = PlayLogic.PlayerOnFirst && steal2bResult != StealResult.None;

			// Play a selected play.
			PlayBuilder pb = new PlayBuilder(playOutcomeResult, pitchTrajectory, attemptSteal2b, null);
			Play play = pb.Build();

			PlayOutcomeCommand.Flags flags = PlayOutcomeCommand.Flags.ProcessInput | PlayOutcomeCommand.Flags.IgnoreLength;

			if (enableFadeToBlack)
			{
				flags |= PlayOutcomeCommand.Flags.FadeToBlack;
			}

			// When Build returns null, yielding one frame keeps the endless loop from running
			// without ever yielding.
			if (play != null)
			{
				PlayOutcomeCommand p = PlayOutcomeCommand.Create(this, play, flags);
				p.playTime = -1;
				yield return StartCoroutine(p.RunAndWait());
				p.Destroy();
			}
			else
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// The default case also falls back to a random outcome.
	/// </summary>
	private PlayOutcomeResult GetPlayOutcome()
	{
		switch (result)
		{
		case Result.Random:
		default:
			return GetRandomPlayOutcome();
		case Result.Strike:
			return GetStrike();
		case Result.Ball:
			return GetBall();
		case Result.FoulBall:
			return GetFoulBall();
		case Result.FieldingOut:
			return GetFieldingOut();
		case Result.DoublePlay:
			return GetDoublePlay();
		case Result.SacrificeFly:
			return GetSacrificeFly();
		case Result.Error:
			return GetError();
		case Result.Single:
			return GetSingle();
		case Result.Double:
			return GetDouble();
		case Result.Triple:
			return GetTriple();
		case Result.HomeRun:
			return GetHomeRun();
		}
	}

	/// <summary>
	/// FoulBall, SacrificeFly and DoublePlay are never picked here. With the six base entries,
	/// Range(0, 6) returns an int from 0 to 5, since its upper bound is exclusive.
	/// </summary>
	private PlayOutcomeResult GetRandomPlayOutcome()
	{
		List<OutcomeFactoryMethod> all = new List<OutcomeFactoryMethod>
		{
			GetFieldingOut,
			GetError,
			GetSingle,
			GetDouble,
			GetTriple,
			GetHomeRun
		};

		// Strike and Ball join the pool only when the second-base field is set and a steal result
		// is chosen, which gives eight entries.
		if (isPlayerOnSecond && steal2bResult != StealResult.None)
		{
			all.Add(GetStrike);
			all.Add(GetBall);
		}

		int ran = UnityEngine.Random.Range(0, all.Count);
		return all[ran]();
	}

	private PlayOutcomeResult GetStrike()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.Strike;
		SetRunnerResults(result, 0);
		return result;
	}

	private PlayOutcomeResult GetBall()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.Ball;
		SetRunnerResults(result, 0);
		return result;
	}

	private PlayOutcomeResult GetFoulBall()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.FoulBall;
		SetRunnerResults(result, 0);
		return result;
	}

	/// <summary>
	/// Runners keep their bases (advance 0), and the batter's result from SetRunnerResults is then
	/// overwritten with Out.
	/// </summary>
	private PlayOutcomeResult GetFieldingOut()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.FieldingOut;
		SetRunnerResults(result, 0);
		result.batter = RunnerOutcome.Out;
		return result;
	}

	private PlayOutcomeResult GetSacrificeFly()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.SacrificeFly;
		SetRunnerResults(result, 1);
		result.batter = RunnerOutcome.Out;
		return result;
	}

	/// <summary>
	/// Runners move one base, then the batter and runner1 are overwritten with Out, whether or not
	/// first base was occupied.
	/// </summary>
	private PlayOutcomeResult GetDoublePlay()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.DoublePlay;
		SetRunnerResults(result, 1);
		result.batter = RunnerOutcome.Out;
		result.runner1 = RunnerOutcome.Out;
		return result;
	}

	private PlayOutcomeResult GetError()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.Error;
		SetRunnerResults(result, 1);
		return result;
	}

	private PlayOutcomeResult GetSingle()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.Single;
		SetRunnerResults(result, 1);
		return result;
	}

	private PlayOutcomeResult GetDouble()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.Double;
		SetRunnerResults(result, 2);
		return result;
	}

	private PlayOutcomeResult GetTriple()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.Triple;
		SetRunnerResults(result, 3);
		return result;
	}

	private PlayOutcomeResult GetHomeRun()
	{
		PlayOutcomeResult result = new PlayOutcomeResult();
		result.pitchOutcome = PitchOutcome.HomeRun;
		SetRunnerResults(result, 4);
		return result;
	}

	/// <summary>
	/// Each runner slot is written only when PlayLogic reports that base occupied; the batter is
	/// always written.
	/// </summary>
	private void SetRunnerResults(PlayOutcomeResult result, int advance)
	{
		result.batter = GetAdvanceResult(RunnerOutcome.AtBat, advance);

		if (PlayLogic.PlayerOnFirst)
		{
			// A steal is resolved only on pitches with no advance and only when second base is
			// empty; otherwise the runner on first moves like the others.
			if (advance == 0 && steal2bResult == StealResult.Success && !PlayLogic.PlayerOnSecond)
			{
				result.runner1 = RunnerOutcome.SecondBase;
				result.successStealing2b = true;
			}
			else if (advance == 0 && steal2bResult==StealResult.Failure && !PlayLogic.PlayerOnSecond)
			{
				result.runner1 = RunnerOutcome.Out;
			}
			else
			{
				result.runner1 = GetAdvanceResult(RunnerOutcome.FirstBase, advance);
			}
		}

		if (PlayLogic.PlayerOnSecond)
		{
			result.runner2 = GetAdvanceResult(RunnerOutcome.SecondBase, advance);
		}

		if (PlayLogic.PlayerOnThird)
		{
			result.runner3 = GetAdvanceResult(RunnerOutcome.ThirdBase, advance);
		}
	}


	/// <summary>
	/// Adds advance to the enum's underlying value, so it depends on the base members being in
	/// order. Any sum past Home is clamped to Home: if the members are consecutive, ThirdBase plus
	/// 2 gives Home.
	/// </summary>
	private RunnerOutcome GetAdvanceResult(RunnerOutcome start, int advance)
	{
		RunnerOutcome outcome = start + advance;
		return (outcome <= RunnerOutcome.Home ? outcome : RunnerOutcome.Home);
	}


	private PitchTrajectory CreateRandomPitchTrajectory(PitchType pitchType, float pitchSpeed)
	{
		FielderController pitcher = RenderObjectController.instance.pitcherController;

		CatchAndThrowAction action = new CatchAndThrowAction(pitcher, AvatarAnimation.State.Pitcher_Wind_Up_Pitch,
			RenderObjectController.instance.ballController);
		action.startPose = FielderController.GetIdlePose(PlayerPosition.Pitcher);
		// The pitch starts from the throw position of a wind-up catch-and-throw action at the
		// pitcher's idle pose.
		Vector3 pitchOrigin = action.throwPos;

		//	Convert the ball "launch point" from world space into the pitch
		//	trajectory field space.
		Vector3 fieldSpacePitchOrigin =
			RenderObjectController.instance.field.virtualTransform.InverseTransformPoint(pitchOrigin);

		Vector3 zone = new Vector3(0.0f, (2/3f) * 4.2f, 0.70f);

		// Get random settings for each of the variable trajectory parameters.
		PitchTypeConfig.PitchTypeParameters pitchTypeParameters = PitchTypeConfig.instance.FindById(pitchType);
		float speed = pitchSpeed;
		// Break angle, magnitude and distance are drawn fresh from the pitch type's configured
		// ranges on each call, so every pass throws a different pitch.
		float angle = pitchTypeParameters.breakAngleDegrees.GetRandomValue();
		float magnitude = pitchTypeParameters.breakMagnitudeInches.GetRandomValue();
		float distance = pitchTypeParameters.breakDistanceFeet.GetRandomValue();

		// Mirrors the break for a left-handed pitcher, judged by the pitcher controller's
		// handedness rather than the pitcherHandedness field.
		if (pitcher.handedness == AvatarAnimation.Handedness.Left)
		{
			angle *= -1.0f;
		}

		// Build a pitch trajectory from all the variable parameters.
		return PitchTrajectory.Create(
			fieldSpacePitchOrigin,
			zone,
			speed,
			angle,
			magnitude,
			distance
		);
	}
}
