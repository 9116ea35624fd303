/*
 * Maps game data values to sprite names. A block of static readonly strings holds the names, and
 * static lookup methods turn reward item types, training card attributes and tiers, clubhouse
 * buffs, player ranks and abilities, virtual goods, clubhouse roles and currency types into one of
 * those strings (or a literal). The methods keep no state and only return names, never loading an
 * atlas themselves. Most lookups answer an unmatched value with string.Empty, so callers must
 * handle an empty name. The rank, role and virtual-good lookups fall back to a fixed sprite
 * instead. Several lookups share the same six skill sprites, so editing one constant changes every
 * lookup that returns it.
 */
using System;
using Baseball.DAO.Results;

/// <summary>
/// Helper class for handling atlas and sprite references.
/// </summary>
public class AtlasHelper
{
    #region Presets
    
    /// <summary>
    /// Player GUID placeholders - for Tutorial screens 
    /// </summary>
    public static readonly string batterSprite = "player_franchise";
    public static readonly string pitcherSprite = "player_ball";
    
    /// <summary>
    /// The three soft and three premium currency names form small, medium and large sets that
    /// RewardTypeToSpriteName chooses between from a CurrencyPackSize. The 01 names are also the
    /// single icons CurrencyTypeToSpriteName returns for Basic and Premium.
    /// </summary>
    public static readonly string softCurrencySprite = "silverStack01";
    public static readonly string softCurrencyMediumSprite = "silverStack02";
    public static readonly string softCurrencyLargeSprite = "silverStack03";
    public static readonly string premiumCurrencySprite = "goldStack01";
    public static readonly string premiumCurrencyMediumSprite = "goldStack02";
    public static readonly string premiumCurrencyLargeSprite = "goldStack03";
    /// <summary>
    /// Each clubhouse currency name is returned by CurrencyTypeToSpriteName for its matching
    /// clubhouse CurrencyType.
    /// </summary>
    public static readonly string clubhouseCurrencyBasicSprite = "ClubhouseCurrencyBasicSmall";
    public static readonly string clubhouseCurrencyFameSprite = "ClubhouseCurrencyFameSmall";
    public static readonly string clubhouseCurrencyPremiumSprite = "ClubhouseCurrencyPremiumSmall";
    /// <summary>
    /// One boost icon serves all three boost item types in RewardTypeToSpriteName.
    /// </summary>
    public static readonly string boostSprite = "icon_boost";
    public static readonly string bundleSprite = "sm_rank_icon";

    /// <summary>
    /// Shared by the player pack, player, name change and skills reset reward types, so those
    /// rewards cannot be told apart by icon.
    /// </summary>
    public static readonly string playerPackSprite = "simPlayerPic1";

    /// <summary>
    /// These six skill category names are returned for the matching values of three separate enums:
    /// TrainingCardAttribute, BuffEffectType and PlayerAbilityId.
    /// </summary>
    public static readonly string battingVisionSprite = "skillCatVision";
    public static readonly string battingPowerSprite = "skillCatPower";
    public static readonly string battingLuckSprite = "skillCatLuck";
    public static readonly string pitchingFocusSprite = "skillCatFocus";
    public static readonly string pitchingSpeedSprite = "skillCatSpeed";
    public static readonly string pitchingMojoSprite = "skillCatMojo";

    /// <summary>
    /// The highlight variants are the base names with a trailing 2 and are returned by
    /// GetAttributeHighlightSpriteName.
    /// </summary>
    public static readonly string battingVisionHighlightSprite = "skillCatVision2";
    public static readonly string battingPowerHighlightSprite = "skillCatPower2";
    public static readonly string battingLuckHighlightSprite = "skillCatLuck2";
    public static readonly string pitchingFocusHighlightSprite = "skillCatFocus2";
    public static readonly string pitchingSpeedHighlightSprite = "skillCatSpeed2";
    public static readonly string pitchingMojoHighlightSprite = "skillCatMojo2";

    public static readonly string pitcherEnergySprite = "active_pitcher_icon";

    public static readonly string hotStreakSprite = "icon_fire_transparent";
    public static readonly string coldStreakSprite = "icon_cold_streak";

    /// <summary>
    /// trainingCardSprite holds the same name as cardTier1Sprite. RewardTypeToSpriteName returns
    /// cardTier1Sprite for training packs and cards whatever their tier.
    /// </summary>
    public static readonly string trainingCardSprite = "TrainingCard_Bronze";
    /// <summary>
    /// Fourteen tier fields map onto six sprites: tiers 1–2 bronze, 3–4 bronze premium, 5–6 silver,
    /// 7–8 silver premium, 9–10 gold and 11–14 gold premium. TrainingCardTierToSpriteName already
    /// reads one field per tier, so giving a tier its own art only means changing its string here.
    /// </summary>
    public static readonly string cardTier1Sprite = "TrainingCard_Bronze";
    public static readonly string cardTier2Sprite = "TrainingCard_Bronze";
    public static readonly string cardTier3Sprite = "TrainingCard_Bronze_Premium";
    public static readonly string cardTier4Sprite = "TrainingCard_Bronze_Premium";
    public static readonly string cardTier5Sprite = "TrainingCard_Silver";
    public static readonly string cardTier6Sprite = "TrainingCard_Silver";
    public static readonly string cardTier7Sprite = "TrainingCard_Silver_Premium";
    public static readonly string cardTier8Sprite = "TrainingCard_Silver_Premium";
    public static readonly string cardTier9Sprite = "TrainingCard_Gold";
    public static readonly string cardTier10Sprite = "TrainingCard_Gold";
    public static readonly string cardTier11Sprite = "TrainingCard_Gold_Premium";
    public static readonly string cardTier12Sprite = "TrainingCard_Gold_Premium";
    public static readonly string cardTier13Sprite = "TrainingCard_Gold_Premium";
    public static readonly string cardTier14Sprite = "TrainingCard_Gold_Premium";

    public static readonly string cardSelectOverlaySpriteType1 = "selection_state01";
    public static readonly string cardSelectOverlaySpriteType2 = "selection_state02";

    /// <summary>
    /// VirtualGoodToPackSpriteName picks from the regular set for Basic currency goods and from the
    /// premium set for Premium goods. Aluminum is the fallback within each set.
    /// </summary>
    public static readonly string packRegularBronze = "PackRegBronze";
    public static readonly string packRegularAluminum = "PackRegAlum";
    public static readonly string packRegularGold = "PackRegGold";

    public static readonly string packPremiumBronze = "PackPremBronze";
    public static readonly string packPremiumAluminum = "PackPremAlum";
    public static readonly string packPremiumGold = "PackPremGold";

    /// <summary>
    /// Flat rank badges. The pp2_ set below holds the angled version of each, which the angled flag
    /// of PlayerRankToSpriteName switches to.
    /// </summary>
    public static readonly string playerRankRookieSprite = "pp_rankRookie";
    public static readonly string playerRankASprite = "pp_rankSingleA";
    public static readonly string playerRankAASprite = "pp_rankDoubleA";
    public static readonly string playerRankAAASprite = "pp_rankTripleA";
    public static readonly string playerRankMajorSprite = "pp_rankPro";
    /// <summary>
    /// The All-Star badge also stands in for Hall of Fame, which has no name of its own here.
    /// </summary>
    public static readonly string playerRankAllStarSprite = "pp_rankPro6";

    public static readonly string playerRankRookieSpriteAngled = "pp2_rankRookie";
    public static readonly string playerRankASpriteAngled = "pp2_rankSingleA";
    public static readonly string playerRankAASpriteAngled = "pp2_rankDoubleA";
    public static readonly string playerRankAAASpriteAngled = "pp2_rankTripleA";
    public static readonly string playerRankMajorSpriteAngled = "pp2_rankPro";
    public static readonly string playerRankAllStarSpriteAngled = "pp2_rankPro6";

    public static readonly string timeControlsPauseSprite = "iconSimPause";
    public static readonly string timeControlsPlaySprite = "iconSimPlay";

    /// <summary>
    /// Returned for the PitcherSlot reward type.
    /// </summary>
    public static readonly string defaultSprite = "skillPowerIcon";
    #endregion

    /// <summary>
    /// Only currency package rewards read this size. Any value other than Medium or Large,
    /// including an out-of-range cast, gets the small sprite.
    /// </summary>
    public enum CurrencyPackSize
    {
        Small = 0,
        Medium = 1,
        Large = 2
    }

    /// <summary>
    /// Returns the given sprite for the reward type
    /// </summary>
    public static string RewardTypeToSpriteName(ItemType type, AtlasHelper.CurrencyPackSize currencyPackSize = CurrencyPackSize.Small)
    {
        // ItemType values with no case here fall to the default and return string.Empty.
        switch (type)
        {
            case ItemType.BasicCurrencyPackage:
                // Example: BasicCurrencyPackage with Large returns silverStack03, while the
                // default Small returns silverStack01. Premium packages follow the same pattern
                // with the gold names.
                if (currencyPackSize == AtlasHelper.CurrencyPackSize.Medium)
                {
                    return softCurrencyMediumSprite;
                }
                else if (currencyPackSize == AtlasHelper.CurrencyPackSize.Large)
                {
                    return softCurrencyLargeSprite;
                }
                else
                {
                    return softCurrencySprite;
                }
            case ItemType.PremiumCurrencyPackage:
                if (currencyPackSize == AtlasHelper.CurrencyPackSize.Medium)
                {
                    return premiumCurrencyMediumSprite;
                }
                else if (currencyPackSize == AtlasHelper.CurrencyPackSize.Large)
                {
                    return premiumCurrencyLargeSprite;
                }
                else
                {
                    return premiumCurrencySprite;
                }
            // All three boost types, player or team, share one icon.
            case ItemType.PlayerBattingBoost:
            case ItemType.TeamBattingBoost:
            case ItemType.TeamPitchingBoost:
                return boostSprite;
            case ItemType.Bundle:
                return bundleSprite;
            case ItemType.Pack:
                // Pack type isn't a support reward type for a reward panel at this point
                // return the most basic pack, again this shouldn't be getting to this stage
                return packRegularBronze;
            // Player-related purchases and services share the player pack picture.
            case ItemType.PlayerPack:
            case ItemType.PlayerNameChange:
            case ItemType.PlayerSkillsReset:
            case ItemType.Player:
                return playerPackSprite;
            // Both training items get the tier 1 card sprite, because no tier reaches this method.
            case ItemType.TraningPack:
            case ItemType.TrainingCard:
                return cardTier1Sprite;
            case ItemType.PitcherEnergy:
                return pitcherEnergySprite;
            // PitcherSlot has no dedicated art and uses defaultSprite.
            case ItemType.PitcherSlot:
                return defaultSprite;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps each of the six training card attributes to its base skill sprite. Any other value
    /// returns string.Empty.
    /// </summary>
    public static string AttributeTypeToSpriteName(TrainingCardAttribute attribute)
    {
        switch (attribute)
        {
            case TrainingCardAttribute.BattingLuck:
                return battingLuckSprite;
            case TrainingCardAttribute.BattingPower:
                return battingPowerSprite;
            case TrainingCardAttribute.BattingVision:
                return battingVisionSprite;
            case TrainingCardAttribute.PitchingFocus:
                return pitchingFocusSprite;
            case TrainingCardAttribute.PitchingMojo:
                return pitchingMojoSprite;
            case TrainingCardAttribute.PitchingSpeed:
                return pitchingSpeedSprite;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Return current level card sprite from its BuffEffectType
    /// </summary>
    public static string ClubhouseBuffEffectTypeToSpriteName(BuffEffectType attribute)
    {
        // Clubhouse perks reuse the same six skill sprites as training card attributes and player
        // abilities. Any buff effect type not listed here returns string.Empty.
        switch (attribute)
        {
            case BuffEffectType.ClubhousePerkBattingPower:
                return battingPowerSprite;
            case BuffEffectType.ClubhousePerkBattingVision:
                return battingVisionSprite;
            case BuffEffectType.ClubhousePerkBattingLuck:
                return battingLuckSprite;
            case BuffEffectType.ClubhousePerkPitchingSpeed:
                return pitchingSpeedSprite;
            case BuffEffectType.ClubhousePerkPitchingFocus:
                return pitchingFocusSprite;
            case BuffEffectType.ClubhousePerkPitchingMojo:
                return pitchingMojoSprite;
            default:
                return string.Empty;
        }
    }

    public static string TrainingCardTierToSpriteName(TrainingCardTier attribute)
    {
        // Every tier has its own case even where tiers share a sprite, so splitting shared art
        // needs only the constants changed.
        switch (attribute)
        {
            case TrainingCardTier.Tier1:
                return cardTier1Sprite;
            case TrainingCardTier.Tier2:
                return cardTier2Sprite;
            case TrainingCardTier.Tier3:
                return cardTier3Sprite;
            case TrainingCardTier.Tier4:
                return cardTier4Sprite;
            case TrainingCardTier.Tier5:
                return cardTier5Sprite;
            case TrainingCardTier.Tier6:
                return cardTier6Sprite;
            case TrainingCardTier.Tier7:
                return cardTier7Sprite;
            case TrainingCardTier.Tier8:
                return cardTier8Sprite;
            case TrainingCardTier.Tier9:
                return cardTier9Sprite;
            case TrainingCardTier.Tier10:
                return cardTier10Sprite;
            case TrainingCardTier.Tier11:
                return cardTier11Sprite;
            case TrainingCardTier.Tier12:
                return cardTier12Sprite;
            case TrainingCardTier.Tier13:
                return cardTier13Sprite;
            case TrainingCardTier.Tier14:
                return cardTier14Sprite;
            default:
                return string.Empty;
        }
    }

    public static string VirtualGoodToPackSpriteName(VirtualGoodResult good)
    {
        // A null good gets the regular aluminum pack rather than an exception.
        if (good == null) return packRegularAluminum;

        // The currency chooses the regular or premium set, then the sku chooses the metal.
        // Currencies other than Basic and Premium return regular aluminum.
        switch (good.currency)
        {
            case CurrencyType.Basic:
                // string.Contains is ordinal and case-sensitive, and bronze is tested before gold.
                // A sku containing both words therefore gets bronze, and one spelling Gold with a
                // capital falls through to aluminum.
                if (good.sku.Contains("bronze"))
                {
                    return packRegularBronze;
                }
                else if (good.sku.Contains("gold"))
                {
                    return packRegularGold;
                }
                else
                {
                    return packRegularAluminum;
                }

            // Example: a Premium good whose sku contains gold returns PackPremGold. With neither
            // word it returns PackPremAlum.
            case CurrencyType.Premium:
                if (good.sku.Contains("bronze"))
                {
                    return packPremiumBronze;
                }
                else if (good.sku.Contains("gold"))
                {
                    return packPremiumGold;
                }
                else
                {
                    return packPremiumAluminum;
                }

            default:
                return packRegularAluminum;
        }
    }

    public static string PlayerRankToSpriteName(PlayerRank rank, bool angled = false)
    {

        // Every case applies the same angled test, choosing the pp2_ name when it is true.
        switch (rank)
        {
            case PlayerRank.Rookie:
                return angled ? playerRankRookieSpriteAngled : playerRankRookieSprite;
            case PlayerRank.A:
                return angled ? playerRankASpriteAngled : playerRankASprite ;
            case PlayerRank.AA:  
                return angled ? playerRankAASpriteAngled : playerRankAASprite;
            case PlayerRank.AAA:
                return angled ? playerRankAAASpriteAngled : playerRankAAASprite;
            case PlayerRank.Major:
                return angled ? playerRankMajorSpriteAngled : playerRankMajorSprite;
            // AllStar and HallOfFame fall through to the same badge pair.
            case PlayerRank.AllStar:
            case PlayerRank.HallOfFame:
                return angled ? playerRankAllStarSpriteAngled : playerRankAllStarSprite;
            // An unlisted rank is drawn with the rookie badge instead of an empty name.
            default:
                return angled ? playerRankRookieSpriteAngled : playerRankRookieSprite;

        }
    }

    /// <summary>
    /// Same six mappings as AttributeTypeToSpriteName, but keyed by PlayerAbilityId. Any other id
    /// returns string.Empty.
    /// </summary>
    public static string GetAttributeSpriteName(PlayerAbilityId id)
    {
        switch (id)
        {
            case PlayerAbilityId.BattingVision:
                return battingVisionSprite;
            case PlayerAbilityId.BattingPower:
                return battingPowerSprite;
            case PlayerAbilityId.BattingLuck:
                return battingLuckSprite;
            case PlayerAbilityId.PitchingSpeed:
                return pitchingSpeedSprite;
            case PlayerAbilityId.PitchingFocus:
                return pitchingFocusSprite;
            case PlayerAbilityId.PitchingMojo:
                return pitchingMojoSprite;

            default:
                return string.Empty;

        }
    }

    /// <summary>
    /// Returns the highlighted sprite name for attributes - such as those that appear in Training Card stacking
    /// </summary>
    public static string GetAttributeHighlightSpriteName(PlayerAbilityId abilityId)
    {
        // Same six abilities as GetAttributeSpriteName, returning the 2-suffixed highlight names
        // instead.
        switch (abilityId)
        {
            case PlayerAbilityId.BattingVision:
                return battingVisionHighlightSprite;
            case PlayerAbilityId.BattingPower:
                return battingPowerHighlightSprite;
            case PlayerAbilityId.BattingLuck:
                return battingLuckHighlightSprite;
            case PlayerAbilityId.PitchingSpeed:
                return pitchingSpeedHighlightSprite;
            case PlayerAbilityId.PitchingFocus:
                return pitchingFocusHighlightSprite;
            case PlayerAbilityId.PitchingMojo:
                return pitchingMojoHighlightSprite;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Takes a batter skill name, and returns the correct sprite name
    /// </summary>
    public static string BatterSkillToSpriteName(string skillName)
    {
        switch (skillName)
        {
            default:
                throw new NotImplementedException("no skill with name " + skillName + " exists");
        }
    }

    /// <summary>
    /// Takes a starter pitching skill name, and returns the correct sprite name
    /// </summary>
    public static string StarterSkillToSpriteName(string skillName)
    {
        switch (skillName)
        {
            default:
                throw new NotImplementedException("no skill with name " + skillName + " exists");
        }
    }

    /// <summary>
    /// Takes a reliever pitching skill name, and returns the correct sprite name
    /// </summary>
    public static string RelieverSkillToSpriteName(string skillName)
    {
        switch (skillName)
        {
            default:
                throw new NotImplementedException("no skill with name " + skillName + " exists");
        }
    }
    
    public static string ClubhouseMemberTypeToSpriteName(ClubhouseMemberRole role)
    {
        // These role icons are literals rather than preset fields, so they cannot be changed from
        // the presets region.
        switch (role)
        {
            case ClubhouseMemberRole.Owner:
                return "cc_veteran_icon";

            case ClubhouseMemberRole.Officer:
                return "cc_officer_single_green";
                 
            // Member shares its branch with default, so any unlisted role also gets the member
            // icon.
            case ClubhouseMemberRole.Member:
            default:
                return "cc_member_icon";
        }
    }

    public static string CurrencyTypeToSpriteName(CurrencyType currencyType)
    {
        // Basic and Premium reuse the small currency stack icons. The three clubhouse currencies
        // have their own.
        switch (currencyType)
        {
            case CurrencyType.Basic:
                return softCurrencySprite;

            case CurrencyType.Premium:
                return premiumCurrencySprite;

            case CurrencyType.ClubhouseBasicTicket:
                return clubhouseCurrencyBasicSprite;

            case CurrencyType.ClubhouseFame:
                return clubhouseCurrencyFameSprite;

            case CurrencyType.ClubhousePremiumTicket:
                return clubhouseCurrencyPremiumSprite;

            default:
                // Unlike the other lookups here, an unmatched currency also logs a warning. Debug
                // is qualified because this file imports only System and the DAO results
                // namespace.
                UnityEngine.Debug.LogWarning("Unexpected result");
                return String.Empty;
        }
    }
}
