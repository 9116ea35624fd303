/*
 * Runs an endless batting practice loop on mocked game logic. Startup loads client and render
 * assets in order and prepares the batter. Each pitch then goes to a ResolvePitchCommand with
 * hand-built outcomes for every contact, miss and take case, after which the loop either opens the
 * settings dialog or resolves the next pitch. Ball and strike counts persist across pitches so an
 * outcome can display as a strikeout or walk, and the shared model drives pitch choice, speeds and
 * batting parameters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Baseball.DAO.Results;

public class BattingTestCommand : TypedBaseCommand<BattingTestCommand>
{
	public PlayerHandedness batterHandedness = PlayerHandedness.Right;
	public PlayerHandedness pitcherHandedness = PlayerHandedness.Right;
	public bool enableBigHit;
	public bool showStepUpToPlate;

	GameObject target;

	/// <summary>
	/// Replaced only when the settings dialog ends with Save.
	/// </summary>
	BattingTestModel model = new BattingTestModel {
	};

	int balls = 0;
	int strikes = 0;

	public float duration = 2.0f;

	protected override void OnRun() {

		Load();

		target = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		target.name = "Target";
		target.transform.position = Vector3.forward * 50.0f;
	}

	void Load() {
		StartCoroutine(LoadAux());
	}

	/// <summary>
	/// Each step waits for the previous command to finish; render objects must be loaded before
	/// PrepareBatting goes through RenderObjectController.instance.
	/// </summary>
	IEnumerator LoadAux() {

		// Skipped once LoadClientCommand.isLoaded is set.
		if (!LoadClientCommand.isLoaded) {
			LoadClientCommand lcc = LoadClientCommand.Create(this);
			yield return StartCoroutine(lcc.RunAndWait());
			lcc.Destroy();
		}

		MockGameLogic.PrepareGame();

		LoadRenderObjectsCommand lroc = LoadRenderObjectsCommand.Create(this);
		yield return StartCoroutine(lroc.RunAndWait());
		lroc.Destroy();

		if (MusicCommand.Instance != null && MusicCommand.Instance.IsPlaying) {
			MusicCommand.Instance.StopMusic();
		}

		CameraHelper.Instance.ToggleUICameraCulling(true);
		RenderObjectController.instance.PrepareBatting();

		ResolvePitch();
	}

	/// <summary>
	/// Space plays a no-bounce trajectory, built from Vector3.up, the target sphere's position and
	/// duration, on the ball controller after calling Detach on it.
	/// </summary>
	void Update() {

		if (Input.GetKeyDown(KeyCode.Space)) {

			float azimuth = UnityEngine.Random.Range(-45, 45);
			float elevation = UnityEngine.Random.Range(-15.0f, 60.0f);
			float speed = UnityEngine.Random.Range(40.0f, 85.0f);
			Debug.Log(string.Format("Trajectory: azimuth={0} elevation={1} speed={2}", azimuth, elevation, speed));

			BallTrajectory trajectory = BallTrajectory.CreateNoBounce(Vector3.up, target.transform.position, duration);

			BallController controller = RenderObjectController.instance.ballController;

			controller.Detach();
			controller.PlayBallTrajectory(trajectory);
		}

		// Applied every frame so inspector edits take effect while the test runs; handedness is
		// forced only while a game session exists.
		if (RenderObjectController.instance != null && RenderObjectController.instance.batterController != null) {
			RenderObjectController.instance.batterController.bigHitActive = enableBigHit;
		}

		if (ApplicationSession.Instance.activeGameSession != null) {
			MockGameLogic.ForceHandedness(batterHandedness, pitcherHandedness);
		}
	}

	void UpdateSettings() {
		StartCoroutine(UpdateSettingsAux());
	}

	/// <summary>
	/// Only a Save result adopts the dialog's model; the pitch loop resumes either way.
	/// </summary>
	IEnumerator UpdateSettingsAux() {

		BattingTestSettingsCommand c = BattingTestSettingsCommand.Create(this, model);
		yield return StartCoroutine(c.RunAndWait());
		c.Destroy();

		if (c.result == BattingTestSettingsCommand.Result.Save) {
			model = c.model;
		}

		ResolvePitch();
	}

	void ResolvePitch() {
		StartCoroutine(ResolvePitchAux());
	}

	IEnumerator ResolvePitchAux() {

		if (showStepUpToPlate) {
			RenderObjectController.instance.batterController.StepUpToPlate();
			yield return new WaitForSeconds(4.0f);
		}

		MockGameLogic.UpdateGameState(isPlayerOnFirst: true, isPlayerOnSecond: false, isPlayerOnThird: false);

		PrepareArcadePitchResult pitchResult = CreatePrepareArcadePitchResult();
		
		ResolvePitchCommand c = ResolvePitchCommand.Create(this, model, pitchResult);
		c.enableSettings = true;
		yield return StartCoroutine(c.RunAndWait());
		c.Destroy();

		// Only Ball and Strike move the count. A Single, a fourth ball or a third strike resets
		// both counts, e.g. two strikes plus a Strike reaches 3 and the count returns to 0-0.
		if (c.playOutcome != null) {
			switch (c.playOutcome.pitchOutcome) {
				case PitchOutcome.Ball: balls++; break;
				case PitchOutcome.Strike: strikes++; break;
			}

			if (c.playOutcome.pitchOutcome == PitchOutcome.Single || balls >= 4 || strikes >= 3) {
				balls = 0;
				strikes = 0;
			}
		}

		// Each branch starts a fresh coroutine and ends this one, so the loop continues without
		// nesting coroutines.
		switch (c.result) {
		case ResolvePitchCommand.Result.Settings:
			UpdateSettings();
			yield break;
		default:
			ResolvePitch();
			yield break;
		}
	}

	/// <summary>
	/// One steal roll per pitch at chance 0.5 decides where the runner ends in the steal variants
	/// of bad contact, miss and take: third on success, first otherwise. Several fields share one
	/// instance, e.g. goodContact is the same object as normalContact.
	/// </summary>
	PrepareArcadePitchResult CreatePrepareArcadePitchResult() {
		PrepareArcadePitchResult result = new PrepareArcadePitchResult();
		result.pitch = CreateRandomPitchResult();
		result.chanceToStealSecond = 0.5f;
		result.chanceToStealThird = 0.5f;

		bool steal = result.chanceToStealSecond != null && UnityEngine.Random.value < result.chanceToStealSecond;
		RunnerOutcome stealOutcome = steal ? RunnerOutcome.ThirdBase : RunnerOutcome.FirstBase;

		result.battingParameters = CreateBattingParametersResult();

		result.normalContact = new PlayOutcomeResult {
			pitchOutcome = PitchOutcome.FoulBall,
			batter = RunnerOutcome.AtBat,
			runner1 = RunnerOutcome.FirstBase
		};
		result.normalContactSteal2b = new PlayOutcomeResult {
			pitchOutcome = PitchOutcome.Single,
			batter = RunnerOutcome.FirstBase,
			runner1 = RunnerOutcome.ThirdBase
		};
		result.goodContact = result.normalContact;
		result.goodContactSteal2b = result.normalContactSteal2b;

		result.badContact = new PlayOutcomeResult {
			pitchOutcome = PitchOutcome.FoulBall,
			batter = RunnerOutcome.AtBat,
			runner1 = RunnerOutcome.FirstBase
		};
		result.badBigHit = result.badContact;
		result.badContactSteal2b = new PlayOutcomeResult {
			pitchOutcome = PitchOutcome.FoulBall,
			batter = RunnerOutcome.AtBat,
			runner1 = stealOutcome
		};
		result.badBigHitSteal2b = result.badContactSteal2b;

		// With two strikes already counted a miss displays as a strikeout, while pitchOutcome
		// stays Strike for the count update.
		result.miss = new PlayOutcomeResult {
			pitchOutcome = PitchOutcome.Strike,
			displayPitchOutcome = strikes == 2 ? PitchOutcome.StrikeOut : PitchOutcome.Strike,
			batter = RunnerOutcome.AtBat,
			runner1 = RunnerOutcome.FirstBase
		};
		result.missSteal2b = new PlayOutcomeResult {
			pitchOutcome = PitchOutcome.Strike,
			displayPitchOutcome = strikes == 2 ? PitchOutcome.StrikeOut : PitchOutcome.Strike,
			batter = RunnerOutcome.AtBat,
			runner1 = stealOutcome
		};

		// With the default strikeProbability of 1.0 every take is a strike and reuses the miss
		// outcomes; otherwise it is a ball, shown as a walk when three balls are already counted.
		bool strike = UnityEngine.Random.value < model.pitcherModel.strikeProbability;

		if (strike) {
			result.take = result.miss;
			result.takeSteal2b = result.missSteal2b;
		}else
		{
			result.take = new PlayOutcomeResult {
				pitchOutcome = PitchOutcome.Ball,
				displayPitchOutcome = balls == 3 ? PitchOutcome.Walk : PitchOutcome.Ball,
				batter = RunnerOutcome.AtBat,
				runner1 = RunnerOutcome.FirstBase,
			};
			result.takeSteal2b = new PlayOutcomeResult {
				pitchOutcome = PitchOutcome.Ball,
				displayPitchOutcome = balls == 3 ? PitchOutcome.Walk : PitchOutcome.Ball,
				batter = RunnerOutcome.AtBat,
				runner1 = stealOutcome
			};
		}

		return result;
	}

	PitchResult CreateRandomPitchResult() {
		PitchType pitchType = GetRandomPitchType();
		float speed = GetRandomPitchSpeed(pitchType);
		return new PitchResult {
			pitchType = pitchType,
			speed = speed,
			trajectorySpeed = speed
		};
	}

	BattingParametersResult CreateBattingParametersResult() {
		return new BattingParametersResult {
			aimCursorInnerRadius = model.aimParameters.aimCursorInnerRadius,
			aimCursorOuterRadius = model.aimParameters.aimCursorOuterRadius,
			aimLock = model.aimParameters.aimLock,
			aimMode = model.aimParameters.aimMode,
			aimSpeed = model.aimParameters.aimSpeed,
			delayCatchWhileBallVisible = model.pitchParameters.delayCatchWhileBallVisible,
			minPostContactTime = model.pitchParameters.minPostContactTime,
			pitchContactDistance = model.pitchParameters.pitchContactDistance,
			pitchTargetDistance = model.pitchParameters.pitchTargetDistance,
			strikeZoneScale = model.pitchParameters.strikeZoneScale,
			strikeZoneExclusion = model.pitchParameters.strikeZoneExclusion,
			pitchBreakMagnitudeScale = model.pitchParameters.breakMagnitudeScale
		};
	}

	/// <summary>
	/// Weighted pick in one pass: each type with weight w replaces the choice with chance w over
	/// the running total, so each type ends up chosen in proportion to its weight. E.g. Curve 1 and
	/// Slider 3: Curve is taken at 1/1, then Slider replaces it with chance 3/4. If all weights are
	/// zero, TwoSeamFastball is returned.
	/// </summary>
	PitchType GetRandomPitchType() {
		PitchType result = PitchType.TwoSeamFastball;
		float weightTotal = 0.0f;
		foreach (PitchType pitchType in BattingTestModel.allPitchTypes) {
			float weight = model.pitchTypes[pitchType.ToString()].weight;
			weightTotal += weight;
			if (weight > 0.0f && UnityEngine.Random.value <= weight / weightTotal) {
				result = pitchType;
			}
		}
		return result;
	}

	/// <summary>
	/// A normal draw around speedMean with spread speedStdDev, passed through the type's
	/// speedRange.Clamp; the caller uses the result for both speed and trajectorySpeed.
	/// </summary>
	float GetRandomPitchSpeed(PitchType pitchType) {
		BattingTestModel.PitchTypeParameters pitchParameters = model.pitchTypes[pitchType.ToString()];
		return pitchParameters.speedRange.Clamp(RandomHelper.GetNormal(
			pitchParameters.speedMean, pitchParameters.speedStdDev));
	}
}
