/*
 * Maps baseball enums to display strings and back: position codes and labels in three wordings,
 * training attribute titles, leaderboard labels from the string table, reward tiers from rank, and
 * a platform name from the running Unity platform. Every method is static and keeps no state, so
 * calls can come in any order. Most unknown enum values fall to a default branch that returns an
 * empty string or a fallback value, and some of those branches also log an error through
 * Debug.LogError.
 */
using System;
using UnityEngine;
using Baseball;

public class EnumConverter
{
	/// <summary>
	/// Returns the short position code. For Pitcher the specialization picks SP, RP or plain P, and
	/// for every other position it is ignored. Bench has a code here, but the two longer forms
	/// below have no Bench case and return an empty string for it.
	/// </summary>
	public static string PlayerPositionToString(PlayerPosition position, PlayerSpecialization specialization = PlayerSpecialization.None)
	{
		switch (position) {
		case PlayerPosition.Pitcher:
			if (specialization == PlayerSpecialization.Starter) {
				return "SP";		
			} else if (specialization == PlayerSpecialization.Reliever) {
				return "RP";
			} else {
				return "P";
			}
		case PlayerPosition.Catcher: return "C";
		case PlayerPosition.FirstBase: return "1B";
		case PlayerPosition.SecondBase: return "2B";
		case PlayerPosition.ThirdBase: return "3B";
		case PlayerPosition.ShortStop: return "SS";
		case PlayerPosition.LeftField: return "LF";
		case PlayerPosition.CenterField: return "CF";
		case PlayerPosition.RightField: return "RF";
		case PlayerPosition.Bench: return "BENCH";
			
		// Any position without a case, such as None, yields an empty string rather than an error.
		default: return string.Empty;
		}
	}
	
	/// <summary>
	/// Returns the long label for a position; for example, Pitcher with Starter gives Starter
	/// Pitcher. Specialization only matters for Pitcher.
	/// </summary>
	public static string PlayerPositionToFullString(PlayerPosition position, PlayerSpecialization specialization = PlayerSpecialization.None)
	{
		switch (position) {
		case PlayerPosition.Pitcher: 
			if (specialization == PlayerSpecialization.Starter) {
				return "Starter Pitcher";		
			} else if (specialization == PlayerSpecialization.Reliever) {
				return "Reliever Pitcher";
			} else {
				return "Pitcher";
			}			
		case PlayerPosition.Catcher: return "Catcher";
		case PlayerPosition.FirstBase: return "First Base";
		case PlayerPosition.SecondBase: return "Second Base";
		case PlayerPosition.ThirdBase: return "Third Base";
		case PlayerPosition.ShortStop: return "Short Stop";
		case PlayerPosition.LeftField: return "Left Field";
		case PlayerPosition.CenterField: return "Center Field";
		case PlayerPosition.RightField: return "Right Field";
		default: return string.Empty;
		}
	}	
	
	/// <summary>
	/// Names the player in the role rather than the spot, so FirstBase becomes First Baseman. The
	/// pitcher wording differs from PlayerPositionToFullString: Starting Pitcher here against
	/// Starter Pitcher there.
	/// </summary>
	public static string PlayerPositionToFielderRole(PlayerPosition position, PlayerSpecialization specialization = PlayerSpecialization.None)
	{
		switch (position) {
		case PlayerPosition.Pitcher:
			if (specialization == PlayerSpecialization.Starter) {
				return "Starting Pitcher";		
			} else if (specialization == PlayerSpecialization.Reliever) {
				return "Relief Pitcher";
			} else {
				return "Pitcher";
			}			
		case PlayerPosition.Catcher: return "Catcher";
		case PlayerPosition.FirstBase: return "First Baseman";
		case PlayerPosition.SecondBase: return "Second Baseman";
		case PlayerPosition.ThirdBase: return "Third Baseman";
		case PlayerPosition.ShortStop: return "Short Stop";
		case PlayerPosition.LeftField: return "Left Fielder";
		case PlayerPosition.CenterField: return "Center Fielder";
		case PlayerPosition.RightField: return "Right Fielder";
		default: return string.Empty;
		}
	}		
	
	/// <summary>
	/// Reverses PlayerPositionToString for the nine fielding codes only. String switch matching is
	/// exact and case-sensitive, so "SP", "RP", "BENCH", "p" or null all reach the default branch.
	/// </summary>
	public static PlayerPosition StringToPlayerPosition(string position)
	{
		switch (position) {
		case "P": return PlayerPosition.Pitcher;
		case "C": return PlayerPosition.Catcher;
		case "1B": return PlayerPosition.FirstBase;
		case "2B": return PlayerPosition.SecondBase;
		case "3B": return PlayerPosition.ThirdBase;
		case "SS": return PlayerPosition.ShortStop;
		case "LF": return PlayerPosition.LeftField;
		case "CF": return PlayerPosition.CenterField;
		case "RF": return PlayerPosition.RightField;
		// Logs an error and returns None instead of throwing, so callers get None for any
		// unmatched code.
		default: Debug.LogError("NO ENUM FOR THIS STRING"); return PlayerPosition.None;
		}
	}
	
	/// <summary>
	/// Returns the upper-case title for a training card attribute. The All values give the bare
	/// category name, so PitchingAll gives PITCHING.
	/// </summary>
	public static string TrainingAttributeToString(TrainingCardAttribute attribute)
	{
		switch (attribute) {
		case TrainingCardAttribute.BattingAll: return "BATTING";
		case TrainingCardAttribute.BattingLuck: return "BATTING LUCK";
		case TrainingCardAttribute.BattingPower: return "BATTING POWER";
		case TrainingCardAttribute.BattingVision: return "BATTING VISION";
		case TrainingCardAttribute.PitchingAll: return "PITCHING";
		case TrainingCardAttribute.PitchingFocus: return "PITCHING FOCUS";
		case TrainingCardAttribute.PitchingMojo: return "PITCHING MOJO";
		case TrainingCardAttribute.PitchingSpeed: return "PITCHING SPEED";
		default: Debug.LogError("NO ENUM FOR THIS STRING"); return string.Empty;
		}
	}
	
	/// <summary>
	/// Picks a name from Application.platform at call time. Both editors share one name, and any
	/// other runtime platform, not only mobile ones, gets "Mobile".
	/// </summary>
	public static string PlatformToFeedback()
	{
		switch (Application.platform) {
		case RuntimePlatform.Android: return "Google";
		case RuntimePlatform.IPhonePlayer: return "Apple";
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.OSXEditor:
			return "UnityEditor";
		default: return "Mobile";
		}
	}

	/// <summary>
	/// Looks up a localized label through StringTable. Every statistic other than Hits, HomeRuns
	/// and Strikeouts is labelled with the coins key.
	/// </summary>
	public static string LeaderboardStatisticToDisplayName(LeaderboardStatistic stat)
	{
		switch (stat) {
		case LeaderboardStatistic.Hits:
			return StringTable.GetExpandedString ("leaderboard.valueHits");
		case LeaderboardStatistic.HomeRuns:
			return StringTable.GetExpandedString ("leaderboard.valueHomeRuns");
		case LeaderboardStatistic.Strikeouts:
			return StringTable.GetExpandedString ("leaderboard.valueStrikeouts");
		default:
			return StringTable.GetExpandedString ("leaderboard.valueCoins");
		}
	}

	/// <summary>
	/// Rookie maps to Bronze and A to Silver, while AA, AAA and Major all share Gold. An unlisted
	/// rank logs an error and falls back to Bronze.
	/// </summary>
	public static RewardTier PlayerRankToRewardTier(PlayerRank playerRank) {
		switch (playerRank) {
		case PlayerRank.Rookie:
			return RewardTier.Bronze;
		case PlayerRank.A:
			return RewardTier.Silver;
		case PlayerRank.AA:
			return RewardTier.Gold;
		case PlayerRank.AAA:
			return RewardTier.Gold;
		case PlayerRank.Major:
			return RewardTier.Gold;
		default:
			Debug.LogError("Unknown tier to correspond to PlayerRank of " + playerRank);
			return RewardTier.Bronze;
		}
	}

	/// <summary>
	/// Enum.Parse matches member names case-sensitively and also accepts a numeric string. An
	/// unknown name throws ArgumentException and null throws ArgumentNullException, with no
	/// fallback here.
	/// </summary>
	public static ClubhouseMemberRole MemberRoleFromString(string role) {
		return (ClubhouseMemberRole) Enum.Parse(typeof(ClubhouseMemberRole), role);
	}
}
