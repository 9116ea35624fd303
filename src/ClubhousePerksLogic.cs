/*
 * Merges server-sent buffs into the active user's roster buff list and turns clubhouse perk levels
 * into titles, stat values, progress and prices. The level-based helpers all get a level through
 * CurrentLevel, which picks the ClubhouseResult field for the ability. The session settings then
 * shape that level: the max level caps it, the level increment multiplies it, and the batting or
 * pitching price table is indexed by it. The roster buff list in ApplicationSession is shared
 * state: HandlePerkUpdate upserts into it by id, and RemoveClubhouseBuffs strips the clubhouse
 * perk entries from it.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhousePerksLogic
{
	/// <summary>
	/// Upserts by id. A buff whose id is not in the roster is appended; otherwise it overwrites the
	/// first entry with that id in place, so the list order is kept. If the input holds two buffs
	/// with the same id, the first is added and the second replaces it, so the last one wins.
	/// </summary>
	public static void HandlePerkUpdate(List<BuffResult> buffs)
	{
		foreach (BuffResult buff in buffs)
		{
			BuffResult currentBuff = ApplicationSession.Instance.activeUser.roster.buffs.Find((BuffResult bu) => bu.id == buff.id);
			if (currentBuff == null)
			{
				ApplicationSession.Instance.activeUser.roster.buffs.Add(buff);
			}
			else
			{
				int currentBuffIndex = ApplicationSession.Instance.activeUser.roster.buffs.IndexOf(currentBuff);
				ApplicationSession.Instance.activeUser.roster.buffs[currentBuffIndex] = buff;
			}
		}
	}
	
	public static void RemoveClubhouseBuffs()
	{
		// Removes every buff of type ClubhousePerk whatever its effect, and leaves all other buff
		// types in place.
		ApplicationSession.Instance.activeUser.roster.buffs.RemoveAll((BuffResult bu) => bu.buffType == BuffType.ClubhousePerk);
	}
	
	public static string PerkTitle(PlayerAbilityId playerAbility)
	{
		// For example, BattingPower gives "POWER BONUS", and an unknown ability gives "N/A BONUS".
		string perkTitle = string.Format("{0} BONUS", AbilityTitle(playerAbility));
		return perkTitle;
	}
	
	public static string AbilityTitle(PlayerAbilityId playerAbility)
	{
		switch (playerAbility) {
			case PlayerAbilityId.BattingVision:
				return "VISION";
			case PlayerAbilityId.BattingPower:
				return "POWER";
			case PlayerAbilityId.BattingLuck:
				return "LUCK";
			case PlayerAbilityId.PitchingFocus:
				return "FOCUS";
			case PlayerAbilityId.PitchingSpeed:
				return "SPEED";
			case PlayerAbilityId.PitchingMojo:
				return "MOJO";
			default:
				return "N/A";
		}
	}
	
	public static int CurrentValue(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
	{
		// The level is clamped to [0, max] before it is multiplied. For example, level 3 with an
		// increment of 5 gives 15, and a level above the max reports the max value.
		int currentValue = Mathf.Clamp(CurrentLevel(playerAbility, clubhouse), 0, MaxPerksLevel) * PerksMultiplier;
		return currentValue;
	}
	
	public static int NextValue(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
	{
		// The next level is clamped at the max, so at max level NextValue equals CurrentValue. For
		// example, with max 10 at level 10, both return 10 times the increment.
		int nextValue = Mathf.Clamp(CurrentLevel(playerAbility, clubhouse) + 1, 0, MaxPerksLevel) * PerksMultiplier;
		return nextValue;
	}
	
	public static int Price(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
	{
		int price = CurrentPrice(playerAbility, clubhouse);
		return price;
	}
	
	public static string AbilitySprite(PlayerAbilityId playerAbility)
	{
		string abilitySprite = AtlasHelper.GetAttributeSpriteName(playerAbility);
		return abilitySprite;
	}
	
	public static string ProgressValue(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
	{
		// Unlike CurrentValue, the level here is not clamped. For example, level 3 of 10 shows
		// "3/10".
		string progressValue = string.Format("{0}/{1}", CurrentLevel(playerAbility, clubhouse), MaxPerksLevel);
		return progressValue;
	}
	
	public static float Progress(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
	{
		// The float casts avoid integer division: level 3 of 10 gives 0.3 rather than 0.
		float progress = (float)CurrentLevel(playerAbility, clubhouse) / (float)MaxPerksLevel;
		return progress;
	}
	
	public static float ClubhouseBatterBuffs {
		get {
			// Sums the amount of each buff in RosterLogic's clubhouse batter list; an empty list
			// gives 0.
			return BuffValueForTypes(RosterLogic.AllClubhouseBatterBuffs);
		}
	}
	
	public static float ClubhousePitcherBuffs {
		get {
			return BuffValueForTypes(RosterLogic.AllClubhousePitcherBuffs);
		}
	}
	
	public static bool HasReachedMaxLevelForAbility(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
	{
		bool maxLevelForAbility = CurrentLevel(playerAbility, clubhouse) >= MaxPerksLevel;
		return maxLevelForAbility;
	}
	
	public static bool CanAffordPerk(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
	{
		// Compares the price at the current level with the bank balance, so an exact balance
		// counts as affordable.
		bool canAffordPerk = CurrentPrice(playerAbility, clubhouse) <= clubhouse.bankBalance;
		return canAffordPerk;
	}
	
	public static List<BuffEffectType> AllBatterPerks {
		get {
			List<BuffEffectType> perks = new List<BuffEffectType>();
			// Each batting perk is added only when RosterLogic reports it, in the order vision,
			// power, luck; the pitcher list below works the same way.
			if (RosterLogic.HasClubhousePerk(BuffEffectType.ClubhousePerkBattingVision)) {
				perks.Add(BuffEffectType.ClubhousePerkBattingVision);
			}
			if (RosterLogic.HasClubhousePerk(BuffEffectType.ClubhousePerkBattingPower)) {
				perks.Add(BuffEffectType.ClubhousePerkBattingPower);
			}
			if (RosterLogic.HasClubhousePerk(BuffEffectType.ClubhousePerkBattingLuck)) {
				perks.Add(BuffEffectType.ClubhousePerkBattingLuck);
			}
			
			return perks;
		}
	}
	
	public static List<BuffEffectType> AllPitcherPerks {
		get {
			List<BuffEffectType> perks = new List<BuffEffectType>();
			if (RosterLogic.HasClubhousePerk(BuffEffectType.ClubhousePerkPitchingFocus)) {
				perks.Add(BuffEffectType.ClubhousePerkPitchingFocus);
			}
			if (RosterLogic.HasClubhousePerk(BuffEffectType.ClubhousePerkPitchingSpeed)) {
				perks.Add(BuffEffectType.ClubhousePerkPitchingSpeed);
			}
			if (RosterLogic.HasClubhousePerk(BuffEffectType.ClubhousePerkPitchingMojo)) {
				perks.Add(BuffEffectType.ClubhousePerkPitchingMojo);
			}
			
			return perks;
		}
	}
	
	/// <summary>
	/// Any ability outside the six perk abilities, PlayerAbilityId.None included, reads as level 0.
	/// </summary>
	private static int CurrentLevel(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
	{
		switch (playerAbility) {
			case PlayerAbilityId.BattingVision:
				return clubhouse.battingVisionPerkLevel;
			case PlayerAbilityId.BattingPower:
				return clubhouse.battingPowerPerkLevel;
			case PlayerAbilityId.BattingLuck:
				return clubhouse.battingLuckPerkLevel;
			case PlayerAbilityId.PitchingFocus:
				return clubhouse.pitchingFocusPerkLevel;
			case PlayerAbilityId.PitchingSpeed:
				return clubhouse.pitchingSpeedPerkLevel;
			case PlayerAbilityId.PitchingMojo:
				return clubhouse.pitchingMojoPerkLevel;
			default:
				return 0;
		}
	}
	
	private static int CurrentPrice(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
	{
		// The price table is indexed by the current level, so it must hold an entry at every level
		// a caller reaches, or the list indexer throws.
		int currentLevel = CurrentLevel(playerAbility, clubhouse);
		
		if (IsBattingAbility(playerAbility)) {
			return ApplicationSession.Instance.settings.clubhousePerksBattingPrices [currentLevel];
		} else {
			return ApplicationSession.Instance.settings.clubhousePerksPitchingPrices [currentLevel];
		}
	}
	
	private static int PerksMultiplier {
		get {
			return ApplicationSession.Instance.settings.clubhousePerksLevelIncrement;
		}
	}
	
	private static int MaxPerksLevel {
		get {
			return ApplicationSession.Instance.settings.clubhousePerksMaxLevels;
		}
	}
	
	/// <summary>
	/// Only the three batting abilities return true; CurrentPrice uses this to choose between the
	/// two price tables.
	/// </summary>
	public static bool IsBattingAbility(PlayerAbilityId playerAbility)
	{
		switch (playerAbility) {
			case PlayerAbilityId.BattingVision:
			case PlayerAbilityId.BattingPower:
			case PlayerAbilityId.BattingLuck:
				return true;
			default:
				return false;
		}
	}
	
	public static PlayerAbilityId ClubhousePerkBuffToPlayerAbilityId(BuffEffectType buffEffectType)
	{
		switch (buffEffectType) {
			case BuffEffectType.ClubhousePerkBattingVision:
				return PlayerAbilityId.BattingVision;
			case BuffEffectType.ClubhousePerkBattingPower:
				return PlayerAbilityId.BattingPower;
			case BuffEffectType.ClubhousePerkBattingLuck:
				return PlayerAbilityId.BattingLuck;
			case BuffEffectType.ClubhousePerkPitchingFocus:
				return PlayerAbilityId.PitchingFocus;
			case BuffEffectType.ClubhousePerkPitchingSpeed:
				return PlayerAbilityId.PitchingSpeed;
			case BuffEffectType.ClubhousePerkPitchingMojo:
				return PlayerAbilityId.PitchingMojo;
			default:
				// A non-perk effect type is logged and mapped to PlayerAbilityId.None, which the
				// level helpers treat as level 0.
				Debug.LogWarning("BuffEffectType of " + buffEffectType + " is not recognized as a clubhouse perk buff effect");
				return PlayerAbilityId.None;
		}
	}
	
	/// <summary>
	/// Adds each buff's amount as a float; an empty list gives 0.
	/// </summary>
	private static float BuffValueForTypes(List<BuffResult> allBuffs)
	{
		float value = 0f;
		
		foreach (BuffResult buff in allBuffs) {
			value += (float)buff.amount;
		}
		
		return value;
	}
}
