/*
 * Maps each buff effect type to its skill sprite names, a buff or proc tag, a player ability group
 * and random rolls. An image name is built by joining a fixed prefix, a localized category string
 * from StringTable, the tag from EnumToProcOrBuff, a per-buff atlas name and a size or glow
 * suffix. Because the category goes through StringTable, a language must be loaded before any
 * image name is requested. A random proc first picks an ability with equal chance, then a buff
 * with equal chance from that ability's list, and gets an amount from 0 to 99.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Baseball.DAO.Results;

/// <summary>
/// All members are static and the class keeps no changing state, so the name and ability lookups
/// depend only on their arguments and on the loaded string table.
/// </summary>
public class SkillsMap {
	/// <summary>
	/// Chooses the last part of a sprite name through GetImageType: Size64 gives _64, Size128 gives
	/// _128 and Glow gives _Glow.
	/// </summary>
	public enum ImageType
	{
		Size64,
		Size128,
		Glow
	}

	/// <summary>
	/// Prefix of every per-buff image name built in FormatImageName.
	/// </summary>
	static readonly string skills = "Skills_";
	/// <summary>
	/// Prefix of the shared background and selection sprite names, which carry no per-buff part.
	/// </summary>
	static readonly string skillsBackground = "Skills";
	/// <summary>
	/// Tag that EnumToProcOrBuff returns for buffs; it sits between the category and the atlas
	/// name.
	/// </summary>
	static readonly string buff = "_B_";
	/// <summary>
	/// Tag returned for procs. It takes the place of _B_, so a buff and a proc with the same atlas
	/// name produce different sprite names.
	/// </summary>
	static readonly string proc = "_P_";
	static readonly string glow = "_Glow";
	static readonly string size64 = "_64";
	static readonly string size128 = "_128";

	/// <summary>
	/// Builds a skill sprite name. For PushItToTheLimit with Size64 the result is Skills_, then the
	/// expanded training.categoryVision string, then _P_BonusBase_64. A new buff type must be added
	/// here, in EnumToProcOrBuff and in GetBuffCategory, because each of them throws
	/// NotSupportedException for any type it does not list.
	/// </summary>
	public static string EnumToImageName(BuffEffectType buffType, ImageType imageType)
	{
		// This runs before the switch, so a type missing from EnumToProcOrBuff throws there before
		// it reaches the default case below.
		string procOrBuff = EnumToProcOrBuff(buffType);

		switch(buffType)
		{
			// The string argument, not the enum name, is what goes into the image name. They can
			// differ: SharpeningEye uses SharpeningFocus and ExcellencePays uses NoHitInningMoney.
			case BuffEffectType.BaseBandit: return FormatImageName(buffType, procOrBuff, "BaseBandit", imageType);
			case BuffEffectType.SharpeningEye: return FormatImageName(buffType, procOrBuff, "SharpeningFocus", imageType);
			case BuffEffectType.InAPinch: return FormatImageName(buffType, procOrBuff, "InaPinch", imageType);
			case BuffEffectType.MoneyWalk: return FormatImageName(buffType, procOrBuff, "MoneyWalk", imageType);
			case BuffEffectType.GoldenGlove: return FormatImageName(buffType, procOrBuff, "GoldenGlove", imageType);
			case BuffEffectType.FullCountFocus: return FormatImageName(buffType, procOrBuff, "FullCountFocus", imageType);
			case BuffEffectType.PushItToTheLimit: return FormatImageName(buffType, procOrBuff, "BonusBase", imageType);
			case BuffEffectType.InTheZone: return FormatImageName(buffType, procOrBuff, "InTheZone", imageType);
			case BuffEffectType.Eager: return FormatImageName(buffType, procOrBuff, "Eager", imageType);
			case BuffEffectType.MomentumMaker: return FormatImageName(buffType, procOrBuff, "MomentumMaker", imageType);
			case BuffEffectType.BaseGreed: return FormatImageName(buffType, procOrBuff, "BaseGreed", imageType);
			case BuffEffectType.BonusForBases: return FormatImageName(buffType, procOrBuff, "BonusForBases", imageType);
			case BuffEffectType.HotStart: return FormatImageName(buffType, procOrBuff, "HotStart", imageType);
			case BuffEffectType.WillHitForCoins: return FormatImageName(buffType, procOrBuff, "WillHitForCoins", imageType);
			case BuffEffectType.PowerUp: return FormatImageName(buffType, procOrBuff, "PowerUp", imageType);
			case BuffEffectType.OverTheWall: return FormatImageName(buffType, procOrBuff, "OverTheWall", imageType);
			case BuffEffectType.BetterBatter1: return FormatImageName(buffType, procOrBuff, "BetterBatter1", imageType);
			case BuffEffectType.KChing: return FormatImageName(buffType, procOrBuff, "KChing", imageType);
			case BuffEffectType.BetterBatter2: return FormatImageName(buffType, procOrBuff, "BetterBatter2", imageType);
			case BuffEffectType.ExcellencePays: return FormatImageName(buffType, procOrBuff, "NoHitInningMoney", imageType);
			case BuffEffectType.BaneOfLefties: return FormatImageName(buffType, procOrBuff, "BaneofLefties", imageType);
			case BuffEffectType.BaneOfRighties: return FormatImageName(buffType, procOrBuff, "BaneofRighties", imageType);
			case BuffEffectType.StrongWill: return FormatImageName(buffType, procOrBuff, "StrongWill", imageType);
			case BuffEffectType.WetBlanket: return FormatImageName(buffType, procOrBuff, "WetBlanket", imageType);
			case BuffEffectType.ColdWorkout: return FormatImageName(buffType, procOrBuff, "ColdWorkout", imageType);
			case BuffEffectType.ErrorCorrection: return FormatImageName(buffType, procOrBuff, "ErrorCorrection", imageType);
			case BuffEffectType.TradeableAsset: return FormatImageName(buffType, procOrBuff, "TradeableAsset", imageType);
			case BuffEffectType.MascotBench: return FormatImageName(buffType, procOrBuff, "MascotBenchBuff", imageType);
			case BuffEffectType.StellarWorkout: return FormatImageName(buffType, procOrBuff, "StellarWorkout", imageType);
			case BuffEffectType.RisingStar: return FormatImageName(buffType, procOrBuff, "RisingStar", imageType);
			case BuffEffectType.HotterThanHot: return FormatImageName(buffType, procOrBuff, "HotterThanHot", imageType);
			case BuffEffectType.Inspiration: return FormatImageName(buffType, procOrBuff, "Inspiration", imageType);
			case BuffEffectType.HighHeat: return FormatImageName(buffType, procOrBuff, "HighHeat", imageType);
			case BuffEffectType.OddMojo: return FormatImageName(buffType, procOrBuff, "OddMojo", imageType);
			case BuffEffectType.IronMan1: return FormatImageName(buffType, procOrBuff, "IronMan1", imageType);
			case BuffEffectType.Sprinter1: return FormatImageName(buffType, procOrBuff, "Sprinter1", imageType);
			case BuffEffectType.FrontRunner: return FormatImageName(buffType, procOrBuff, "FrontRunner", imageType);
			case BuffEffectType.Underdog: return FormatImageName(buffType, procOrBuff, "Underdog", imageType);
			case BuffEffectType.Vigilance: return FormatImageName(buffType, procOrBuff, "Vigilance", imageType);
			case BuffEffectType.NoHitWonder: return FormatImageName(buffType, procOrBuff, "NoHitInningHR", imageType);
			case BuffEffectType.IronMan2: return FormatImageName(buffType, procOrBuff, "IronMan2", imageType);
			case BuffEffectType.Sprinter2: return FormatImageName(buffType, procOrBuff, "Sprinter2", imageType);
			case BuffEffectType.Closer: return FormatImageName(buffType, procOrBuff, "Closer", imageType);
			case BuffEffectType.Reliever: return FormatImageName(buffType, procOrBuff, "Reliever", imageType);
			// Any type without a case here throws, even if other tables in this class map it.
			default: throw new NotSupportedException("buffType: " + buffType.ToString() + " is not mapped");
		}
	}

	/// <summary>
	/// Splits buff types into a _B_ group and a _P_ group. EnumToImageName, EnumToIconBackground
	/// and EnumToIconSelection all use this tag, so moving a type between the groups changes all
	/// three of its sprite names.
	/// </summary>
	public static string EnumToProcOrBuff(BuffEffectType buffType)
	{
		switch(buffType)
		{
			case BuffEffectType.BaseBandit:
			case BuffEffectType.SharpeningEye:
			case BuffEffectType.InAPinch:
			case BuffEffectType.FullCountFocus:
			case BuffEffectType.InTheZone:
			case BuffEffectType.Eager:
			case BuffEffectType.HotStart:
			case BuffEffectType.PowerUp:
			case BuffEffectType.ColdWorkout:
			case BuffEffectType.MascotBench:
			case BuffEffectType.RisingStar:
			case BuffEffectType.HotterThanHot:
			case BuffEffectType.BetterBatter1:
			case BuffEffectType.BetterBatter2:
			case BuffEffectType.BaneOfLefties:
			case BuffEffectType.BaneOfRighties:
			case BuffEffectType.WetBlanket:
			case BuffEffectType.IronMan1:
			case BuffEffectType.Sprinter1:
			case BuffEffectType.FrontRunner:
			case BuffEffectType.Underdog:
			case BuffEffectType.Vigilance:
			case BuffEffectType.IronMan2:
			case BuffEffectType.Sprinter2:
			case BuffEffectType.HighHeat:
			case BuffEffectType.Closer:
			case BuffEffectType.Reliever:
			case BuffEffectType.OddMojo:
				return buff;

			case BuffEffectType.MoneyWalk:
			case BuffEffectType.GoldenGlove:
			case BuffEffectType.PushItToTheLimit:
			case BuffEffectType.MomentumMaker:
			case BuffEffectType.BaseGreed:
			case BuffEffectType.BonusForBases:
			case BuffEffectType.WillHitForCoins:
			case BuffEffectType.OverTheWall:
			case BuffEffectType.ErrorCorrection:
			case BuffEffectType.TradeableAsset:
			case BuffEffectType.StellarWorkout:
			case BuffEffectType.Inspiration:
			case BuffEffectType.KChing:
			case BuffEffectType.ExcellencePays:
			case BuffEffectType.StrongWill:
			case BuffEffectType.NoHitWonder:
				return proc;

			// A type not listed here throws, which makes every image and icon lookup for that type
			// throw as well.
			default: throw new NotSupportedException("buffType: " + buffType.ToString() + " is not mapped");
		}
	}

	/// <summary>
	/// Returns the ability group for a buff on the batting side: the shared table's result, with
	/// PitchingMojo replaced by BattingLuck.
	/// </summary>
	public static PlayerAbilityId GetAbilityForEffectTypeBatting(BuffEffectType effectType)
	{
		PlayerAbilityId playerAbility = GetAbilityForEffectType(effectType);
		if(playerAbility == PlayerAbilityId.PitchingMojo)
		{
			return PlayerAbilityId.BattingLuck;
		}

		return playerAbility;
	}

	/// <summary>
	/// Fielding counterpart: the shared result, with BattingLuck replaced by PitchingMojo.
	/// ColdWorkout maps to BattingLuck in the shared table, so this returns PitchingMojo.
	/// BaseBandit returns BattingVision unchanged.
	/// </summary>
	public static PlayerAbilityId GetAbilityForEffectTypeFielding(BuffEffectType effectType)
	{
		PlayerAbilityId playerAbility = GetAbilityForEffectType(effectType);
		if(playerAbility == PlayerAbilityId.BattingLuck)
		{
			return PlayerAbilityId.PitchingMojo;
		}
		
		return playerAbility;
	}

	/// <summary>
	/// Replaces the caller's variable with a newly built result. Its type comes from
	/// RandomBuffForBatting, and its amount is 0 to 99 because UnityEngine.Random.Range with int
	/// arguments excludes the upper bound.
	/// </summary>
	public static void CreateRandomBattingProc(ref BuffEffectResult buffEffect)
	{
		var newResult = new BuffEffectResult();
		newResult.effectType = RandomBuffForBatting();
		newResult.amount = UnityEngine.Random.Range(0, 100);
		buffEffect = newResult;
	}

	/// <summary>
	/// Same as CreateRandomBattingProc, except the type is drawn from RandomBuffForFielding.
	/// </summary>
	public static void CreateRandomFieldingProc(ref BuffEffectResult buffEffect)
	{
		var newResult = new BuffEffectResult();
		newResult.effectType = RandomBuffForFielding();
		newResult.amount = UnityEngine.Random.Range(0, 100);
		buffEffect = newResult;
	}

	/// <summary>
	/// Picks one of the three batting abilities with equal chance, then one of its eight listed
	/// buffs, so each buff here has a 1 in 24 chance.
	/// </summary>
	public static BuffEffectType RandomBuffForFielding()
	{
		var values = new List<PlayerAbilityId>(){PlayerAbilityId.BattingVision, PlayerAbilityId.BattingPower, PlayerAbilityId.BattingLuck};
		return RandomEffectForPlayerAbilityId(values);
	}

	/// <summary>
	/// Draws from the pitching abilities. Each of the ten PitchingFocus buffs has a 1 in 30 chance.
	/// PitchingSpeed and PitchingMojo return the same eight-item list, so each buff in it can come
	/// from either ability and has a 2 in 24, or 1 in 12, chance.
	/// </summary>
	public static BuffEffectType RandomBuffForBatting()
	{
		var values = new List<PlayerAbilityId>(){PlayerAbilityId.PitchingFocus, PlayerAbilityId.PitchingSpeed, PlayerAbilityId.PitchingMojo};
		return RandomEffectForPlayerAbilityId(values);
	}

	/// <summary>
	/// Builds the shared background sprite name from only the tag and the suffix. For a _B_ type
	/// with Size128 it is Skills_B_Center_128, and Glow gives Skills_B_Center_Glow.
	/// </summary>
	public static string EnumToIconBackground(BuffEffectType buffType, ImageType imageType)
	{
		string procBuffName = EnumToProcOrBuff(buffType);
		return string.Format("{0}{1}{2}{3}", skillsBackground, procBuffName, "Center", GetImageType(imageType));
	}

	/// <summary>
	/// Selection sprite name, with no size suffix: Skills_B_Glow or Skills_P_Glow, depending on the
	/// tag.
	/// </summary>
	public static string EnumToIconSelection(BuffEffectType buffType)
	{
		string procBuffName = EnumToProcOrBuff(buffType);
		return string.Format("{0}{1}{2}", skillsBackground, procBuffName, "Glow");
	}

	/// <summary>
	/// Makes two draws with equal chance: an index into the given abilities, then an index into
	/// that ability's buff list. The exclusive upper bound of Range keeps both indices in range. An
	/// empty ability list, or an ability that gets the empty default list, makes the indexing
	/// throw.
	/// </summary>
	private static BuffEffectType RandomEffectForPlayerAbilityId(List<PlayerAbilityId> abilityId)
	{
		var index = UnityEngine.Random.Range(0, abilityId.Count);
		var chosenAbilityId = abilityId[index];
		var buffsForAbility = AllBuffsForPlayerAbilityId(chosenAbilityId);
		var buffIndex = UnityEngine.Random.Range(0, buffsForAbility.Count);
		return buffsForAbility[buffIndex];
	}

	/// <summary>
	/// Adds no separators of its own: every underscore comes from the constants and the tag. The
	/// parts are the prefix, the localized category, the tag, the atlas name and the image suffix,
	/// in that order.
	/// </summary>
	private static string FormatImageName(BuffEffectType buffType, string procOrBuff, string buffAtlasName, ImageType imageType)
	{
		return string.Format("{0}{1}{2}{3}{4}", skills, GetBuffCategory(buffType), procOrBuff, buffAtlasName, GetImageType(imageType));
	}

	/// <summary>
	/// Throws for any value outside the three ImageType members, such as an integer cast to the
	/// enum.
	/// </summary>
	private static string GetImageType(ImageType imageType)
	{
		switch(imageType)
		{
			case ImageType.Size64:		return size64;
			case ImageType.Size128:		return size128;
			case ImageType.Glow:		return glow;
			default: throw new NotSupportedException("imageType: " + imageType.ToString() + " is not supported");
		}
	}

	/// <summary>
	/// Shared table behind both directional wrappers. It returns only BattingVision, PitchingSpeed,
	/// BattingPower, BattingLuck or PitchingFocus, and it throws for any type it does not list.
	/// </summary>
	private static PlayerAbilityId GetAbilityForEffectType(BuffEffectType effectType)
	{
		switch(effectType)
		{
			case BuffEffectType.BaseBandit:
			case BuffEffectType.SharpeningEye:
			case BuffEffectType.InAPinch:
			case BuffEffectType.MoneyWalk:
			case BuffEffectType.GoldenGlove:
			case BuffEffectType.FullCountFocus:
			case BuffEffectType.PushItToTheLimit:
			case BuffEffectType.InTheZone:
				return PlayerAbilityId.BattingVision;

			case BuffEffectType.IronMan1:
			case BuffEffectType.Sprinter1:
			case BuffEffectType.FrontRunner:
			case BuffEffectType.Underdog:
			case BuffEffectType.Vigilance:
			case BuffEffectType.NoHitWonder:
			case BuffEffectType.IronMan2:
			case BuffEffectType.Sprinter2:
			case BuffEffectType.HighHeat:
				return PlayerAbilityId.PitchingSpeed;

			case BuffEffectType.Eager:
			case BuffEffectType.MomentumMaker:
			case BuffEffectType.BaseGreed:
			case BuffEffectType.BonusForBases:
			case BuffEffectType.HotStart:
			case BuffEffectType.WillHitForCoins:
			case BuffEffectType.PowerUp:
			case BuffEffectType.OverTheWall:
				return PlayerAbilityId.BattingPower;

			case BuffEffectType.ColdWorkout:
			case BuffEffectType.ErrorCorrection:
			case BuffEffectType.TradeableAsset:
			case BuffEffectType.MascotBench:
			case BuffEffectType.StellarWorkout:
			case BuffEffectType.RisingStar:
			case BuffEffectType.HotterThanHot:
			case BuffEffectType.Inspiration:
			case BuffEffectType.OddMojo:
				return PlayerAbilityId.BattingLuck;

			case BuffEffectType.BetterBatter1:
			case BuffEffectType.KChing:
			case BuffEffectType.BetterBatter2:
			case BuffEffectType.ExcellencePays:
			case BuffEffectType.BaneOfLefties:
			case BuffEffectType.BaneOfRighties:
			case BuffEffectType.StrongWill:
			case BuffEffectType.WetBlanket:
			case BuffEffectType.Closer:
			case BuffEffectType.Reliever:
				return PlayerAbilityId.PitchingFocus;

			default: throw new NotSupportedException("buffType: " + effectType.ToString() + " is not mapped");
		}
	}

	/// <summary>
	/// Lists the buffs a random roll can pick for each ability. A type can be rolled only if it
	/// appears in these lists, whatever its group in GetAbilityForEffectType. HighHeat and OddMojo
	/// appear in none of them.
	/// </summary>
	private static List<BuffEffectType> AllBuffsForPlayerAbilityId(PlayerAbilityId abilityId)
	{
		switch(abilityId)
		{
			case PlayerAbilityId.BattingVision:	return new List<BuffEffectType>(){BuffEffectType.BaseBandit, BuffEffectType.SharpeningEye, BuffEffectType.InAPinch, BuffEffectType.MoneyWalk,
																					BuffEffectType.GoldenGlove, BuffEffectType.FullCountFocus, BuffEffectType.PushItToTheLimit, BuffEffectType.InTheZone};

			case PlayerAbilityId.BattingPower:	return new List<BuffEffectType>(){BuffEffectType.WillHitForCoins, BuffEffectType.OverTheWall, BuffEffectType.MomentumMaker, BuffEffectType.BonusForBases,
																					BuffEffectType.BaseGreed, BuffEffectType.PowerUp, BuffEffectType.HotStart, BuffEffectType.Eager };

			case PlayerAbilityId.BattingLuck:	return new List<BuffEffectType>(){BuffEffectType.TradeableAsset, BuffEffectType.StellarWorkout, BuffEffectType.Inspiration, BuffEffectType.MascotBench,
																					BuffEffectType.ErrorCorrection, BuffEffectType.RisingStar, BuffEffectType.HotterThanHot, BuffEffectType.ColdWorkout };

			case PlayerAbilityId.PitchingFocus:	return new List<BuffEffectType>(){BuffEffectType.StrongWill, BuffEffectType.ExcellencePays, BuffEffectType.KChing, BuffEffectType.WetBlanket, BuffEffectType.Reliever,
																					BuffEffectType.Closer, BuffEffectType.BetterBatter1, BuffEffectType.BetterBatter2, BuffEffectType.BaneOfLefties, BuffEffectType.BaneOfRighties};

			// PitchingSpeed and PitchingMojo share one list, which doubles the weight of these
			// buffs in RandomBuffForBatting.
			case PlayerAbilityId.PitchingSpeed:
			case PlayerAbilityId.PitchingMojo:	return new List<BuffEffectType>(){BuffEffectType.Underdog, BuffEffectType.Sprinter2, BuffEffectType.Sprinter1, BuffEffectType.Vigilance,
																					BuffEffectType.NoHitWonder, BuffEffectType.IronMan1, BuffEffectType.IronMan2, BuffEffectType.FrontRunner};
			// Any other ability gets an empty list instead of an exception.
			// RandomEffectForPlayerAbilityId then throws when it indexes that list.
			default: return new List<BuffEffectType>();
		}
	}

	/// <summary>
	/// Returns the localized category text used inside image names, so the sprite names depend on
	/// what the string table contains. An id missing from the table comes back unchanged; for
	/// example, training.categoryVision comes back as itself.
	/// </summary>
	private static string GetBuffCategory(BuffEffectType buffType)
	{
		switch(buffType)
		{
			case BuffEffectType.BaseBandit:
			case BuffEffectType.SharpeningEye:
			case BuffEffectType.InAPinch:
			case BuffEffectType.MoneyWalk:
			case BuffEffectType.GoldenGlove:
			case BuffEffectType.FullCountFocus:
			case BuffEffectType.PushItToTheLimit:
			case BuffEffectType.InTheZone:
				return StringTable.GetExpandedString("training.categoryVision");

			case BuffEffectType.IronMan1:
			case BuffEffectType.Sprinter1:
			case BuffEffectType.FrontRunner:
			case BuffEffectType.Underdog:
			case BuffEffectType.Vigilance:
			case BuffEffectType.NoHitWonder:
			case BuffEffectType.IronMan2:
			case BuffEffectType.Sprinter2:
			case BuffEffectType.HighHeat:
				return StringTable.GetExpandedString("training.categorySpeed");

			case BuffEffectType.Eager:
			case BuffEffectType.MomentumMaker:
			case BuffEffectType.BaseGreed:
			case BuffEffectType.BonusForBases:
			case BuffEffectType.HotStart:
			case BuffEffectType.WillHitForCoins:
			case BuffEffectType.PowerUp:
			case BuffEffectType.OverTheWall:
				return StringTable.GetExpandedString("training.categoryPower");

			case BuffEffectType.ColdWorkout:
			case BuffEffectType.ErrorCorrection:
			case BuffEffectType.TradeableAsset:
			case BuffEffectType.MascotBench:
			case BuffEffectType.StellarWorkout:
			case BuffEffectType.RisingStar:
			case BuffEffectType.HotterThanHot:
			case BuffEffectType.Inspiration:
				return StringTable.GetExpandedString("training.categoryLuck");

			case BuffEffectType.BetterBatter1:
			case BuffEffectType.KChing:
			case BuffEffectType.BetterBatter2:
			case BuffEffectType.ExcellencePays:
			case BuffEffectType.BaneOfLefties:
			case BuffEffectType.BaneOfRighties:
			case BuffEffectType.StrongWill:
			case BuffEffectType.WetBlanket:
			case BuffEffectType.Closer:
			case BuffEffectType.Reliever:
				return StringTable.GetExpandedString("training.categoryFocus");

			// OddMojo is the only type with the Mojo category, even though GetAbilityForEffectType
			// groups it under BattingLuck.
			case BuffEffectType.OddMojo:
				return StringTable.GetExpandedString("training.categoryMojo");

			default: throw new NotSupportedException("buffType: " + buffType.ToString() + " is not mapped");
		}
	}
}
