/*
 * Holds every tunable of the batting test as plain public fields in nested groups, plus
 * per-pitch-type weights and speed distributions keyed by enum name. A new model gives weight only
 * to the two-seam fastball, so that is the only pitch thrown until the weights are changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattingTestModel
{
	public enum SpeedDistribution
	{
		Normal
	}

	public PitcherModel pitcherModel = new PitcherModel {
	};

	/// <summary>
	/// Keys are PitchType.ToString() names, one for each entry of allPitchTypes; readers index it
	/// by those names without checking for missing keys.
	/// </summary>
	public Dictionary<string, PitchTypeParameters> pitchTypes = new Dictionary<string, PitchTypeParameters>();

	static public readonly PitchType[] allPitchTypes = new PitchType[] {
		PitchType.Changeup,
		PitchType.Curve,
		PitchType.Fork,
		PitchType.FourSeamFastball,
		PitchType.Slider,
		PitchType.TwoSeamFastball
	};

	public PitchParameters pitchParameters = new PitchParameters {
	};
	public BallParameters ballParameters = new BallParameters {
	};
	public AimParameters aimParameters = new AimParameters {
	};
	public HitParameters hitParameters = new HitParameters {
	};
	public UIParameters uiParameters = new UIParameters {
	};

	/// <summary>
	/// Overrides the field default weight of 1, so a fresh model gives TwoSeamFastball weight 1 and
	/// every other type 0.
	/// </summary>
	public BattingTestModel() {
		foreach (PitchType pitchType in allPitchTypes) {
			PitchTypeParameters pitchParameters = new PitchTypeParameters {
			};
			if (pitchType == PitchType.TwoSeamFastball) {
				pitchParameters.weight = 1.0f;
			}else {
				pitchParameters.weight = 0.0f;
			}
			pitchTypes[pitchType.ToString()] = pitchParameters;
		}
	}

	public class PitcherModel
	{
		/// <summary>
		/// Chance that a pitch the batter takes is a strike; 1.0 makes every take a strike.
		/// </summary>
		public float strikeProbability = 1.0f;
	}

	public class PitchTypeParameters
	{
		static public readonly Range absolutePitchSpeedRange = new Range(15, 25);
		public float weight = 1.0f;
		public float speedMean = 20.0f;
		public float speedStdDev = 5.0f;
		/// <summary>
		/// Built with Clone() of the static default rather than by assigning the static instance.
		/// </summary>
		public Range speedRange = absolutePitchSpeedRange.Clone();
	}

	public class PitchParameters
	{
		public float pitchTargetDistance = 0.0f;
		public Range pitchContactDistance = new Range(0.5f, 1.0f);
		public float minPostContactTime = 0.0f;
		public bool delayCatchWhileBallVisible = true;
		public float strikeZoneScale = 1.0f;
		public float strikeZoneExclusion = 0.0f;
		public float breakMagnitudeScale = 1.0f;
	}

	public class BallParameters
	{
		public Range ballMargin = new Range(0.1f, 0.3f);
		public float missProbabilityAbove = 0.0f;
		public float missProbabilityBelow = 0.0f;
		public float missProbabilityInside = 0.0f;
		public float missProbabilityOutside = 0.0f;
		public float powerModifierAbove = 0.5f;
		public float powerModifierBelow = 0.5f;
		public float powerModifierInside = 0.5f;
		public float powerModifierOutside = 0.5f;
	}

	public class AimParameters
	{
		public BattingAimLock aimLock;
		public BattingAimMode aimMode = BattingAimMode.Absolute;
		public float aimSpeed = 2;
		public int aimCursorInnerRadius = 20;
		public int aimCursorOuterRadius = 60;
		public Range contactFalloffRadius = new Range(40f, 50f);
		/// <summary>
		/// Runs from 1 down to 0, the reverse order of the other ranges here.
		/// </summary>
		public Range contactFalloffValue = new Range(1f, 0f);
	}

	public class HitParameters
	{
		public float baseSpeed = 50f;
		public Range azimuthRange = new Range(-25f, 25f);
		public Range elevationRange = new Range(5f, 35f);
	}

	public class UIParameters
	{
		public bool waitForIdle = false;
		public float contactResultDelay = 1f;
		public float missResultDelay = 1f;
		public float takeResultDelay = 1f;
		public float contactOutcomeDelay = 2f;
	}
}
