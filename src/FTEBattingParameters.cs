/*
 * Builds scripted pitch results for a batting sequence: one fixed two-seam fastball at speed 50
 * where every contact outcome is a single that puts the batter on first, and a miss or a take is a
 * strike. Both public factories start from the shared CreatePitchResult and differ only in the aim
 * cursor outer radius they set afterwards.
 */
using System;
using Baseball;
using Baseball.DAO.Results;

public class FTEBattingParameters
{	
	public const int kAimCursorInnerRadius = 0;
	public const int kAimCursorOuterRadius = 90;
	/// <summary>
	/// Outer radius for the sweet-spot pitch, larger than kAimCursorOuterRadius (150 against 90).
	/// </summary>
	public const int kAimCursorSweetSpotOuterRadius = 150;
	
	public const float kPitchSpeed = 50;
	public const float kPitchTrajectorySpeed = 30;
	public const PitchType kPitchType = PitchType.TwoSeamFastball;
	
	public static PrepareArcadePitchResult CreateStandardPitchResult()
	{
		PrepareArcadePitchResult result = CreatePitchResult();
		result.battingParameters.aimCursorOuterRadius = kAimCursorOuterRadius;
		
		return result;
	}

	/**
	 * Creates a bigger sweet spot for the FTE.
	 */
	public static PrepareArcadePitchResult CreateSweetSpotPitchResult()
	{
		PrepareArcadePitchResult result = CreatePitchResult();
		result.battingParameters.aimCursorOuterRadius = kAimCursorSweetSpotOuterRadius;
		
		return result;
	}
	
	/// <summary>
	/// Fills every field except aimCursorOuterRadius, which the callers set afterwards;
	/// strikeZoneScale is left at 0.
	/// </summary>
	private static PrepareArcadePitchResult CreatePitchResult()
	{
		PrepareArcadePitchResult prepPitchResult = new PrepareArcadePitchResult();
		
		prepPitchResult.pitch = new PitchResult();
		prepPitchResult.pitch.pitchType = PitchType.TwoSeamFastball;
		prepPitchResult.pitch.speed = kPitchSpeed;
		prepPitchResult.pitch.trajectorySpeed = kPitchTrajectorySpeed;
		
		prepPitchResult.battingParameters = new BattingParametersResult();
		prepPitchResult.battingParameters.aimCursorInnerRadius = kAimCursorInnerRadius;
		prepPitchResult.battingParameters.strikeZoneScale = 0;
		
		PlayOutcomeResult playOutcome = new PlayOutcomeResult();
		playOutcome.pitchOutcome = PitchOutcome.Single;
		playOutcome.displayPitchOutcome = PitchOutcome.Single;
		playOutcome.batter = RunnerOutcome.FirstBase;
		
		PlayOutcomeResult missPitch = new PlayOutcomeResult();
		missPitch.pitchOutcome = PitchOutcome.Strike;
		missPitch.displayPitchOutcome = PitchOutcome.Strike;
		
		// The four contact outcomes share one PlayOutcomeResult instance, and miss and take share
		// another, so changing a field through one of them changes it for every field that shares
		// that instance.
		prepPitchResult.normalContact = playOutcome;
		prepPitchResult.goodContact = playOutcome;
		prepPitchResult.bigHit = playOutcome;
		prepPitchResult.badContact = playOutcome;
		prepPitchResult.miss = missPitch;
		prepPitchResult.take = missPitch;
		
		return prepPitchResult;
	}
}
