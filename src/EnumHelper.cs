using System;
using System.Collections.Generic;
using Baseball;
using UnityEngine;

/// <summary>
/// Display-string lookups for game enums, generic enum parsing, random enum picks and bit-flag
/// tests.
/// </summary>
public class EnumHelper
{
	public static string ConvertPlayerRoleToLineup(PlayerRole role)
	{
		switch (role) {
		case PlayerRole.Batter:
			return "B";
		case PlayerRole.Pitcher:
			return "P";
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Unknown currency types are shown with the basic currency title, never an empty string.
	/// </summary>
	public static string GetCurrencyString(CurrencyType type) {
		switch( type ) {
		case CurrencyType.Basic:
			return BaseballStrings.currencyBasicTitle;
		case CurrencyType.Premium:
			return BaseballStrings.currencyPremiumTitle;
		default:
			return BaseballStrings.currencyBasicTitle;
		}
	}

	/// <summary>
	/// Short trainer category label. PitchingMojo shares the luck category with BattingLuck.
	/// </summary>
	public static string GetAbilityString(PlayerAbilityId ability) {
		switch (ability) {
		case PlayerAbilityId.BattingLuck:
			return BaseballStrings.trainerCategoryLuck;
		case PlayerAbilityId.BattingPower:
			return BaseballStrings.trainerCategoryPower;
		case PlayerAbilityId.BattingVision:
			return BaseballStrings.trainerCategoryVision;
		case PlayerAbilityId.PitchingFocus:
			return BaseballStrings.trainerCategoryFocus;
		case PlayerAbilityId.PitchingMojo:
			return BaseballStrings.trainerCategoryLuck;
		case PlayerAbilityId.PitchingSpeed:
			return BaseballStrings.trainerCategorySpeed;
		default:
			return string.Empty;
		}
	}

	public static string GetBuffEffectString(BuffEffectType buff)
	{
		switch (buff) {
		case BuffEffectType.BattingLuck:
			return BaseballStrings.buffEffectBattingLuck;
		case BuffEffectType.BattingPower:
			return BaseballStrings.buffEffectBattingPower;
		case BuffEffectType.BattingVision:
			return BaseballStrings.buffEffectBattingVision;
		case BuffEffectType.HomeRunHelper:
			return BaseballStrings.buffEffectHomeRunHelper;
		case BuffEffectType.PitchingFocus:
			return BaseballStrings.buffEffectPitchingFocus;
		case BuffEffectType.PitchingLuck:
			return BaseballStrings.buffEffectPitchingLuck;
		case BuffEffectType.PitchingSpeed:
			return BaseballStrings.buffEffectPitchingSpeed;
		case BuffEffectType.StrikeZoned:
			return BaseballStrings.buffEffectStrikeZoned;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns null, not empty, for an unknown rank, unlike most lookups here, so callers must
	/// check for null.
	/// </summary>
	public static string GetRankString(PlayerRank rank) {
		switch(rank) {
		case PlayerRank.Rookie:
			return StringTable.GetExpandedString("daily.rankRookie");
		case PlayerRank.A:
			return StringTable.GetExpandedString("daily.rankA");
		case PlayerRank.AA:
			return StringTable.GetExpandedString("daily.rankAA");
		case PlayerRank.AAA:
			return StringTable.GetExpandedString("daily.rankAAA");
		case PlayerRank.Major:
			return StringTable.GetExpandedString("daily.rankMajor");
		default:
			return null;
		}
	}
	
	/// <summary>
	/// Any role other than Pitcher or Batter opens the franchise player view.
	/// </summary>
	public static TrainingSection PlayerRoleToTrainingSection(PlayerRole role) {
		switch(role) {
		case PlayerRole.Pitcher:
			return TrainingSection.ViewPitcher;
		case PlayerRole.Batter:
			return TrainingSection.ViewBallPlayer;
		default:
			return TrainingSection.ViewFranchisePlayer;
		}		
	}
	
	public static string PlayerRoleToString(PlayerRole role) {
		switch( role ) {
		case PlayerRole.Batter:
			return BaseballStrings.gamePlayerRoleBatter;
		case PlayerRole.Pitcher:
			return BaseballStrings.gamePlayerRolePitcher;
		default:
			return "INVALID";
		}
	}
	
	/// <summary>
	/// Unlisted outcomes show the shared invalid placeholder string instead of an empty string.
	/// </summary>
	public static string PitchOutcomeToString(PitchOutcome outcome) {
		switch (outcome) {
		case PitchOutcome.None:
			return BaseballStrings.outcomeNone;
		case PitchOutcome.Ball:
			return BaseballStrings.outcomeBall;
		case PitchOutcome.Strike:
			return BaseballStrings.outcomeStrike;
		case PitchOutcome.FoulBall:
			return BaseballStrings.outcomeFoulBall;
		case PitchOutcome.FieldingOut:
			return BaseballStrings.outcomeFieldingOut;
		case PitchOutcome.DoublePlay:
			return BaseballStrings.outcomeDoublePlay;
		case PitchOutcome.Single:
			return BaseballStrings.outcomeSingle;
		case PitchOutcome.Double:
			return BaseballStrings.outcomeDouble;
		case PitchOutcome.Triple:
			return BaseballStrings.outcomeTriple;
		case PitchOutcome.HomeRun:
			return BaseballStrings.outcomeHomeRun;
		case PitchOutcome.SacrificeFly:
			return BaseballStrings.outcomeSacrificeFly;
		case PitchOutcome.Error:
			return BaseballStrings.outcomeError;
		case PitchOutcome.Walk:
			return BaseballStrings.outcomeWalk;
		case PitchOutcome.StrikeOut:
			return BaseballStrings.outcomeStrikeOut;
		case PitchOutcome.Bunt:
			return BaseballStrings.outcomeBunt;
		case PitchOutcome.Grandslam:
			return BaseballStrings.outcomeGrandSlam;
		case PitchOutcome.TriplePlay:
			return BaseballStrings.outcomeTriplePlay;
		case PitchOutcome.WildPitch:
			return BaseballStrings.outcomeWildPitch;
		case PitchOutcome.PassedBall:
			return BaseballStrings.outcomePassedBall;
		default:
			return BaseballStrings.miscInvalidPlaceholderString;
		}
	}
	
	/// <summary>
	/// Unknown handedness gives the visible text "INVALID", so a bad value shows up on screen.
	/// </summary>
	public static string GetPlayerHandednessString(PlayerHandedness handedness) {
		switch (handedness) {
		case PlayerHandedness.Left:
			return "L";			
		case PlayerHandedness.Right:
			return "R";
		case PlayerHandedness.Switch:
			return "S";
		default:
			return "INVALID";
		}
	}
	
	public static string GetAttributeString(PlayerAbilityId ability) {
		switch (ability) {
		case PlayerAbilityId.BattingVision:
			return BaseballStrings.attributeBattingVision;
		case PlayerAbilityId.BattingPower:
			return BaseballStrings.attributeBattingPower;
		case PlayerAbilityId.BattingLuck:
			return BaseballStrings.attributeBattingLuck;
		case PlayerAbilityId.PitchingFocus:
			return BaseballStrings.attributePitchingFocus;
		case PlayerAbilityId.PitchingSpeed:
			return BaseballStrings.attributePitchingSpeed;
		case PlayerAbilityId.PitchingMojo:
			return BaseballStrings.attributePitchingMojo;
		default:
			return string.Empty;
		}
	}

	public static string GetAttributeDescriptionString(PlayerAbilityId ability)
	{
		switch (ability) {
		case PlayerAbilityId.BattingVision:
			return BaseballStrings.attributeBattingVisionDesc;
		case PlayerAbilityId.BattingPower:
			return BaseballStrings.attributeBattingPowerDesc;
		case PlayerAbilityId.BattingLuck:
			return BaseballStrings.attributeBattingLuckDesc;
		case PlayerAbilityId.PitchingFocus:
			return BaseballStrings.attributePitchingFocusDesc;
		case PlayerAbilityId.PitchingSpeed:
			return BaseballStrings.attributePitchingSpeedDesc;
		case PlayerAbilityId.PitchingMojo:
			return BaseballStrings.attributePitchingMojoDesc;
		default:
			return string.Empty;
		}
	}

	public static string GetLeagueDivisionName(LeagueDivision division)
	{
		switch(division) {
		case LeagueDivision.AmateurIII:
			return BaseballStrings.leagueDivisionAmateurIII;
		case LeagueDivision.AmateurII:
			return BaseballStrings.leagueDivisionAmateurII;
		case LeagueDivision.AmateurI:
			return BaseballStrings.leagueDivisionAmateurI;
		case LeagueDivision.MinorsIII:
			return BaseballStrings.leagueDivisionMinorsIII;
		case LeagueDivision.MinorsII:
			return BaseballStrings.leagueDivisionMinorsII;
		case LeagueDivision.MinorsI:
			return BaseballStrings.leagueDivisionMinorsI;
		case LeagueDivision.AIII:
			return BaseballStrings.leagueDivisionAIII;
		case LeagueDivision.AII:
			return BaseballStrings.leagueDivisionAII;
		case LeagueDivision.AI:
			return BaseballStrings.leagueDivisionAI;
		case LeagueDivision.AAIII:
			return BaseballStrings.leagueDivisionAAIII;
		case LeagueDivision.AAII:
			return BaseballStrings.leagueDivisionAAII;
		case LeagueDivision.AAI:
			return BaseballStrings.leagueDivisionAAI;
		case LeagueDivision.AAAIII:
			return BaseballStrings.leagueDivisionAAAIII;
		case LeagueDivision.AAAII:
			return BaseballStrings.leagueDivisionAAAII;
		case LeagueDivision.AAAI:
			return BaseballStrings.leagueDivisionAAAI;
		case LeagueDivision.MajorsIII:
			return BaseballStrings.leagueDivisionMajorsIII;
		case LeagueDivision.MajorsII:
			return BaseballStrings.leagueDivisionMajorsII;
		case LeagueDivision.MajorsI:
			return BaseballStrings.leagueDivisionMajorsI;
		case LeagueDivision.AllStarIII:
			return BaseballStrings.leagueDivisionAllStarIII;
		case LeagueDivision.AllStarII:
			return BaseballStrings.leagueDivisionAllStarII;
		case LeagueDivision.AllStarI:
			return BaseballStrings.leagueDivisionAllStarI;
		case LeagueDivision.HallOfFame:
			return BaseballStrings.leagueDivisionHallOfFame;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Enum.Parse in this form is case-sensitive. Only ArgumentException is caught, so a null
	/// string throws ArgumentNullException instead of returning false.
	/// </summary>
	public static bool TryParse<T>(string s, out T result) where T : struct
	{
		try {
			// Numeric strings also parse, even when the number has no named member, so true does
			// not prove the value is defined.
			result = (T) Enum.Parse(typeof(T), s);
			return true;
		}
		catch(ArgumentException ) {
			result = default(T);
			return false;
		}
	}

	public static T ParseOrDefault<T>(string s, T defaultValue) where T : struct
	{
		T result = defaultValue;
		// On failure TryParse writes default(T) over result, so defaultValue is assigned again
		// and returned.
		if (!TryParse(s, out result))
			result = defaultValue;
		return result;
	}
	
	public static T ParseOrDefault<T>(string s) where T : struct
	{
		// Returns default(T), usually the member with value 0, when parsing fails.
		return ParseOrDefault<T>(s, default(T));
	}

    //! Returns a random value from the provided enum.
    public static T GetRandomValue<T>()
    {
        // Aliased members, ones that share a value, each appear in this array and so weigh more in
        // the pick.
        var values = (T[])Enum.GetValues(typeof(T));
        // The int overload of Random.Range excludes the maximum, so the index always stays within
        // the array.
        int randomIndex = UnityEngine.Random.Range(0, values.Length);
        return values[randomIndex];
    }

    //! Returns a random value from the provided enum.
    /*! Any values that are passed in as exceptions will be skipped over. */
    public static T GetRandomValueExcept<T>(params T[] excludedValues)
    {
        // When every value is excluded the list is empty, and the result then depends on
        // RandomHelper.PickRandom.
        var values = new List<T>((T[])Enum.GetValues(typeof(T)));
        values.RemoveAll((x) => Array.IndexOf(excludedValues, x) != -1);
        return RandomHelper.PickRandom(values);
    }

    //! The most generalized method for testing enum values using bit math.
    /*! The mask isolates the important flag bits, and allows you to compare
     against a multi-bit result value. Only returns true if all masked bits match
     the result pattern.
     Example 1:
     If value is 0b10101010 and we want to know if the first three bits are 0, the
     mask would be 0b11100000, and the result would be 0b00000000. The resulting
     statement would be EnumHelper.TestMatch(myValue, 0xE0, 0x00).
     Example 2:
     If value is 0b01011100 and we want to know if the third bit is set, the mask
     would be 0b00001000 and the result would be 0b00001000. The resulting
     statement would be EnumHelper.TestMatch(myValue, 0x08, 0x08);
     */
    public static bool TestMatch(int value, int mask, int result)
    {
        // The mask must cover every set bit in result. For example, mask 0x0F with result 0x10 can
        // never match.
        return ((value & mask) == result);
    }

    //! Returns true only if value has all flags set. This is not restricted by byte size.
    public static bool TestAll(int value, int flags)
    {
        // With flags equal to 0 this always returns true.
        return ((value & flags) == flags);
    }

    //! Returns true only if value has all flags set. Usage the same as TestAll().
    public static bool TestFlag(int value, int flags)
    {
        return ((value & flags) == flags);
    }

    //! Returns true if value has any of the flags set.
    public static bool TestAny(int value, int flags)
    {
        // With flags equal to 0 this always returns false, while TestNone always returns true.
        return ((value & flags) != 0);
    }

    //! Returns true if value has none of the flags set.
    public static bool TestNone(int value, int flags)
    {
        return ((value & flags) == 0);
    }
}
