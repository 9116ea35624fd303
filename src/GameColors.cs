/*
 * Holds inspector-editable colors for six player abilities, each in a full version and a
 * half-alpha inactive version, plus the skill colors, and maps an ability id to one of them. The
 * static instance is set in OnEnable and cleared in OnDestroy. Instance is therefore null before
 * the first enable and after a destroy.
 */
using UnityEngine;
using System;

public class GameColors : MonoBehaviour
{
	private static GameColors instance;
	
	#region Colors
    [Header("Colors")]
	public Color pitchingFocusColor = new Color(0.1254902f, 0.24705882f, 0.6f);
	public Color pitchingSpeedColor = new Color(0.74509805f, 0.11764706f, 0.18039216f);
	public Color pitchingMojoColor = new Color(0.06666667f, 0.8627451f, 0.8627451f);
	public Color battingVisionColor = new Color(0f, 0.6745098f, 0.93333334f);
	public Color battingPowerColor = new Color(0.39215687f, 0.2509804f, 0.59607846f);
	public Color battingLuckColor = new Color(0.043137256f, 0.5803922f, 0.26666668f);
	/// <summary>
	/// As initialised, each inactive color repeats the RGB of its active counterpart with alpha
	/// 0.5, so GetColorForInactiveBuffType gives a half-transparent form of GetColorForBuffType's
	/// result for the same ability.
	/// </summary>
	public Color pitchingFocusInactiveColor = new Color(0.1254902f, 0.24705882f, 0.6f, 0.5f);
	public Color pitchingSpeedInactiveColor = new Color(0.74509805f, 0.11764706f, 0.18039216f, 0.5f);
	public Color pitchingMojoInactiveColor = new Color(0.06666667f, 0.8627451f, 0.8627451f, 0.5f);
	public Color battingVisionInactiveColor = new Color(0f, 0.6745098f, 0.93333334f, 0.5f);
	public Color battingPowerInactiveColor = new Color(0.39215687f, 0.2509804f, 0.59607846f, 0.5f);
	public Color battingLuckInactiveColor = new Color(0.043137256f, 0.5803922f, 0.26666668f, 0.5f);
	public Color skillAvailableColor = new Color(1f, 0.8509804f, 0f);
	public Color skillAvailableHighlightColor = new Color(1f, 0.8352941f, 0f, 0.7254902f);
	public Color skillLockedColor = new Color(0.5882353f, 0.5882353f, 0.5882353f);
	public Color skillDefaultBackgroundColor = new Color(0, float.NaN, 0.5882353f, 0.34117648f);
	#endregion
	
	#region Accessors
	public static GameColors Instance
	{
		// Returns whichever object ran OnEnable last; when several are enabled, the latest one
		// wins.
		get { return instance; }
	}
	
	public Color GetColorForBuffType(PlayerAbilityId buffType)
	{
		switch (buffType)
		{
			case PlayerAbilityId.BattingVision:
				return battingVisionColor;
			case PlayerAbilityId.BattingPower:
				return battingPowerColor;
			case PlayerAbilityId.BattingLuck:
				return battingLuckColor;
			case PlayerAbilityId.PitchingFocus:
				return pitchingFocusColor;
			case PlayerAbilityId.PitchingSpeed:
				return pitchingSpeedColor;
			case PlayerAbilityId.PitchingMojo:
				return pitchingMojoColor;
			default:
				// Any ability id other than the six listed throws instead of returning a fallback
				// color.
				throw new NotImplementedException("no color defined for attributeType : " + buffType.ToString());
		}
	}
	
	public Color GetColorForInactiveBuffType(PlayerAbilityId buffType)
	{
		switch (buffType)
		{
			case PlayerAbilityId.BattingVision:
				return battingVisionInactiveColor;
			case PlayerAbilityId.BattingPower:
				return battingPowerInactiveColor;
			case PlayerAbilityId.BattingLuck:
				return battingLuckInactiveColor;
			case PlayerAbilityId.PitchingFocus:
				return pitchingFocusInactiveColor;
			case PlayerAbilityId.PitchingSpeed:
				return pitchingSpeedInactiveColor;
			case PlayerAbilityId.PitchingMojo:
				return pitchingMojoInactiveColor;
			default:
				// Mirrors the switch above, so an ability that gains an active color also needs an
				// inactive one here.
				throw new NotImplementedException("no color defined for attributeType : " + buffType.ToString());
		}
	}
	#endregion
	

	#region Unity Callbacks
    private void OnEnable()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        // The static field is set to null without checking, so destroying any copy leaves Instance
        // null until another OnEnable runs.
        instance = null;
    }
	#endregion
}
