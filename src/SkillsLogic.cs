/*
 * Static helpers for player skills: they work out which training milestones a player may still
 * pick a buff for, count unpicked milestones across the roster, look up roster and in-game buffs,
 * and track skills first-time-experience progress. Milestone lists come from settings dictionaries
 * keyed by the ability id's name and chosen by role and specialization. A player's picks live in
 * player.skills, keyed the same way and holding the chosen BuffEffectTypes. The counting methods
 * chain GetPlayerAbilities, PlayerMileStonesForPlayer and HasSkillSelectionForMilestone, and all
 * share one rule: a milestone is open once the ability level reaches it and neither of its first
 * two buffs is chosen. Every member reads global state through ApplicationSession.Instance, so the
 * active user and settings must be loaded before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using UnityEngine;

public class SkillsLogic
{
    /// <summary>
    /// Sums CountOfAllAvailableAbilityPoints over every player on the active user's roster; e.g.
    /// two players with 1 and 2 open milestones give 3.
    /// </summary>
    public static int SkillsAvailableCount
    {
        get
        {
            int count                       = 0;
            foreach (PlayerBase player in  ApplicationSession.Instance.activeUser.roster.players)
            {
                count                       += CountOfAllAvailableAbilityPoints( player );
            }
            return count;
        }
    }
    
    /// <summary>
    /// Picks the milestone list by role: batters use batterSkills, and any other role uses
    /// starterSkills when specialization is Starter and relieverSkills otherwise. A missing key
    /// yields a new empty list, so callers can iterate without a null check. On a hit the settings
    /// list itself is returned, so callers must not modify it.
    /// </summary>
    public static List<TrainingMilestoneResult> PlayerMileStonesForPlayer(PlayerBase player, PlayerAbilityId abilityId)
    {
        List<TrainingMilestoneResult> trainingMilestoneResults
                                        = new List<TrainingMilestoneResult>();

        // The settings dictionaries are keyed by the enum member name, e.g. "BattingPower".
        string pid                      = abilityId.ToString();
        if( player.role == PlayerRole.Batter )
        {
            if( ApplicationSession.Instance.settings.batterSkills.ContainsKey(pid) )
            {
                return ApplicationSession.Instance.settings.batterSkills[pid];
            }
        }
        else
        {
            if( player.specialization == PlayerSpecialization.Starter )
            {
                if( ApplicationSession.Instance.settings.starterSkills.ContainsKey(pid) )
                {
                    return ApplicationSession.Instance.settings.starterSkills[pid];
                }
            }
            else
            {
                if( ApplicationSession.Instance.settings.relieverSkills.ContainsKey(pid) )
                {
                    return ApplicationSession.Instance.settings.relieverSkills[pid];
                }
            }
        }

        return trainingMilestoneResults;
    }
    
    /// <summary>
    /// Lookup is by the enum name; a missing definition throws NotSupportedException instead of
    /// returning null, so every caller, including AllInGameBuffsForPlayerOnTeam, fails on an effect
    /// with no config.
    /// </summary>
    public static BuffEffectDefResult GetSkillOfType(BuffEffectType effectType)
    {
        if( ApplicationSession.Instance.settings.buffEffectDefResults.ContainsKey( effectType.ToString() ) == false )
        {
            // Any time we make a buff we should have created a buff def config for it
            throw new NotSupportedException("No Buff Defition for EffectType " + effectType.ToString());
        }
        
        return ApplicationSession.Instance.settings.buffEffectDefResults[effectType.ToString()];
    }
    
    /// <summary>
    /// Equal levels count as reached, e.g. ability level 5 against milestone level 5 passes the
    /// first check and then depends only on whether a buff is already chosen.
    /// </summary>
    public static bool CanSelectBuffForMilestone(PlayerBase player, PlayerAbilityId abilityId, TrainingMilestoneResult mileStone)
    {
        if( player.GetLevel(abilityId) < mileStone.level )
        {
            // Not skilled enough just yet.
            return false;
        }

        if( HasSkillSelectionForMilestone(player, mileStone, abilityId) )
        {
            // the player has already selected a buff for this milestone level
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the first of the milestone's two buff options the player has chosen under this
    /// ability, or None. Requires mileStone.buffs to hold at least two entries; only indices 0 and
    /// 1 are examined.
    /// </summary>
    public static BuffEffectType SelectedSkillForMilestone(PlayerBase player, TrainingMilestoneResult mileStone, PlayerAbilityId abilityId)
    {
        if( HasSkillSelection(player, abilityId, mileStone.buffs[0].effectType) )
        {
            // the player has already selected a buff for this milestone level
            return mileStone.buffs[0].effectType;
        }
        if( HasSkillSelection(player, abilityId, mileStone.buffs[1].effectType) )
        {
            // the player has already selected a buff for this milestone level
            return mileStone.buffs[1].effectType;
        }
        return BuffEffectType.None;
    }
    
    /// <summary>
    /// Same two-option check as SelectedSkillForMilestone but as a bool; choosing either option
    /// settles the milestone.
    /// </summary>
    public static bool HasSkillSelectionForMilestone(PlayerBase player, TrainingMilestoneResult mileStone, PlayerAbilityId abilityId)
    {
        if( HasSkillSelection(player, abilityId, mileStone.buffs[0].effectType) )
        {
            // the player has already selected a buff for this milestone level
            return true;
        }
        if( HasSkillSelection(player, abilityId, mileStone.buffs[1].effectType) )
        {
            // the player has already selected a buff for this milestone level
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Returns true at the first reached milestone without a selection. Unlike
    /// CountOfNonSelectedAbilitiesForAttribute it skips unreached milestones with continue, so it
    /// does not depend on milestones being sorted by level.
    /// </summary>
    public static bool HasSkillSelectionLeft(PlayerBase player)
    {
        List<PlayerAbilityId> abilityIds    = GetPlayerAbilities(player);
               
        for( int i = 0; i < abilityIds.Count; ++i )
        {
            List<TrainingMilestoneResult> mileStones
                                            = PlayerMileStonesForPlayer(player, abilityIds[i]);
            foreach( TrainingMilestoneResult mileStone in mileStones )
            {
                if( mileStone.level > player.GetLevel(abilityIds[i]) ) 
                {
                    // Skip milestones the player doesn't have the ability level for yet
                    continue;
                } 
                if( HasSkillSelectionForMilestone(player, mileStone, abilityIds[i]) == false )
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Searches the selections under every ability, so a buff chosen under any ability matches;
    /// used where the ability is unknown, as in HasBaseStealingSkill.
    /// </summary>
    public static bool HasSkillSelection(PlayerBase player, BuffEffectType effectType)
    {
        foreach( KeyValuePair<string, List<BuffEffectType>> pair in player.skills )
        {
            if( pair.Value.Contains(effectType) )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A selection alone is not enough: the roster must also hold a BuffResult for this player and
    /// effect, and that buff must report IsActive.
    /// </summary>
    public static bool HasSkillAndSkillIsActive(PlayerBase player, BuffEffectType effectType)
    {
        if( HasSkillSelection(player, effectType) == false )
        {
            return false;
        }

        BuffResult buffResult               = GetBuffResultForSpecificPlayer(player, effectType);
        if( buffResult == null )
        {
            return false;
        }
        return buffResult.IsActive;
    }
    
    /// <summary>
    /// A missing ability key means nothing is chosen for it; checking first keeps the indexer from
    /// throwing KeyNotFoundException.
    /// </summary>
    public static bool HasSkillSelection(PlayerBase player, PlayerAbilityId abilityId, BuffEffectType effectType)
    {
        string aid                      = abilityId.ToString();
        if( player.skills.ContainsKey(aid) == false )
        {
            return false;
        }
        
        return player.skills[aid].Contains(effectType);
    }

    /// <summary>
    /// Value 2 of skillsFTE is the value RecordFTEComplete writes.
    /// </summary>
    private static bool IsSkillsFTEComplete
    {
        get
        {
            // If the player has completed the FTE or
            // they currently have skills on their roster
            // we know that we should never run the FTE again
            return StoryProgressHelper.MatchesStoryProgressValue( StoryProgressKeys.skillsFTE, 2 ) ||
                RosterHasSkills;
        }
    }

    private static bool IsSkillsFTEPlayerAvailable
    {
        get
        {
            // We have someone we could recommend to select a skill
            return SkillFTEPlayer() != null;
        }
    }

    /// <summary>
    /// While the FTE is incomplete this and ShouldLockSkills are opposites: with a candidate player
    /// the FTE shows and skills stay unlocked, without one skills lock. Once complete, both return
    /// false.
    /// </summary>
    public static bool ShouldShowSkillsFTE
    {
        get
        {
            // We should only show the Skills FTE 
            // if its not complete and we have a player to recommend
            if (IsSkillsFTEComplete)
            {
                return false;
            }
            
            return IsSkillsFTEPlayerAvailable;
        }
    }

    public static bool ShouldLockSkills
    {
        get 
        {
            if (IsSkillsFTEComplete)
            {
                return false;
            }

            return IsSkillsFTEPlayerAvailable == false;
        }
    }

    /// <summary>
    /// Iterates RosterLogic.AllPlayersOnRoster rather than activeUser.roster.players, and stops at
    /// the first player with any ability key in skills.
    /// </summary>
    public static bool RosterHasSkills
    {
        get
        {
            foreach(PlayerResult player in RosterLogic.AllPlayersOnRoster)
            {
                if(PlayerHasSkills(player))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Counts ability keys, not chosen buffs, so a key holding an empty list still counts as having
    /// skills.
    /// </summary>
    public static bool PlayerHasSkills(PlayerBase player)
    {
        return player.skills.Count > 0;
    }
    
    /// <summary>
    /// Tests only the story flag, not RosterHasSkills, so this can be true while the roster already
    /// has skills, as long as this player has an open milestone.
    /// </summary>
    public static bool ShowSkillsFTEAfterPlayerGainedASkillFromTraining(PlayerBase player)
    {
        // We should only show the Skills FTE if the FTE isnt complete
        if (StoryProgressHelper.MatchesStoryProgressValue(StoryProgressKeys.skillsFTE, 2))
        {
            return false;
        }

        // Only when we can select a new skill on a player from the training
        return CountOfAllAvailableAbilityPoints(player) > 0;
    }
    
    /// <summary>
    /// Returns the first roster player, in roster order, with an open milestone, or null;
    /// IsSkillsFTEPlayerAvailable relies on that null.
    /// </summary>
    public static PlayerResult SkillFTEPlayer()
    {
        foreach( PlayerResult player in RosterLogic.AllPlayersOnRoster)
        {
            if(CountOfAllAvailableAbilityPoints(player) > 0)
            {
                return player;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Counts reached milestones without a selection. The loop breaks at the first unreached
    /// milestone, so milestones must be in ascending level order; e.g. levels 1, 3, 5 with ability
    /// level 4 and only level 1 chosen gives 1.
    /// </summary>
    public static int CountOfNonSelectedAbilitiesForAttribute( PlayerBase player, PlayerAbilityId abilityId )
    {
        List<TrainingMilestoneResult> mileStones= PlayerMileStonesForPlayer( player, abilityId );
        int count                           = 0;
        foreach (TrainingMilestoneResult mileStone in mileStones)
        {
            if( player.GetLevel(abilityId) < mileStone.level ) 
            {
                // Stop parsing this players milestones as its irrelevant. This other milestones are for stats he doesn't have the ability level for
                break;
            } 
            
            if( HasSkillSelectionForMilestone(player, mileStone, abilityId) == false )
            {
                count++;
            }
        }
        return count;
    }
    
    /// <summary>
    /// Adds the per-ability counts over the three abilities returned for the player's role.
    /// </summary>
    public static int CountOfAllAvailableAbilityPoints(PlayerBase player)
    {
        int count                           = 0;
        List<PlayerAbilityId> abilityIds    = GetPlayerAbilities(player);
        foreach( PlayerAbilityId abilityId in abilityIds )
        {
            count                           += CountOfNonSelectedAbilitiesForAttribute(player, abilityId);
        } 
        return count;
    }

    /// <summary>
    /// FindAll returns a new list, empty when no roster buff matches.
    /// </summary>
    public static List<BuffResult> GetBuffResultsOfType(BuffType buffType)
    {
        return ApplicationSession.Instance.activeUser.roster.buffs.FindAll(bu => bu.buffType == buffType);
    }

    /// <summary>
    /// Gives the player's buff for this effect only when it exists and IsActive is true; otherwise
    /// null.
    /// </summary>
    public static BuffResult GetActivePlayerBuff(PlayerBase player, BuffEffectType effectType)
    {
        BuffResult buffResult               = GetBuffResultForSpecificPlayer(player, effectType);
        if( buffResult == null )
        {
            return null;
        }
        if( buffResult.IsActive == false )
        {
            return null;
        }
        return buffResult;
    }

    /// <summary>
    /// Absent or inactive buffs yield 0, so IsBuffActive also reports false for an active buff
    /// whose amount is zero or negative.
    /// </summary>
    public static float GetPlayerBuffValue(PlayerBase player, BuffEffectType effectType)
    {
        BuffResult buffResult               = GetActivePlayerBuff(player, effectType);
        if( buffResult == null )
        {
            return 0;
        }
        return (float)buffResult.amount;
    }

    public static bool IsBuffActive(PlayerBase player, BuffEffectType effectType)
    {
        return GetPlayerBuffValue(player, effectType) > 0;
    }

    /// <summary>
    /// Find returns the first match, so if a player held several buffs with the same effect only
    /// the earliest in the list is seen.
    /// </summary>
    private static BuffResult GetBuffResultForSpecificPlayer(PlayerBase player, BuffEffectType effectType)
    {
        return ApplicationSession.Instance.activeUser.roster.buffs.Find(bu => bu.playerId == player.id && 
                                                                        bu.effectType == effectType);
    }

    public static List<BuffResult> AllTrainingBuffs()
    {
        return ApplicationSession.Instance.activeUser.roster.buffs.FindAll(bu => bu.buffType == BuffType.SkillTrainingBuff);   
    }
    
    public static List<BuffResult> AllInGameBuffsForPlayer(long playerId)
    {
        return ApplicationSession.Instance.activeUser.roster.buffs.FindAll(bu => bu.playerId == playerId && 
                                                                                  bu.buffType == BuffType.SkillGameBuff);
    }

    /// <summary>
    /// Keeps the game player's buffs whose definition is a SkillGameBuff for the given role. A
    /// player missing from the team throws with the id and team name; a buff with no definition
    /// throws from GetSkillOfType.
    /// </summary>
    public static List<BuffEffectResult> AllInGameBuffsForPlayerOnTeam(GameTeam team, long playerId, PlayerRole playerRole)
    {
        GamePlayer player                   = GameLogic.GetPlayerOnTeam(team, playerId);
        if( player == null )
        {
            throw new NotSupportedException( String.Format("Player with id {0} was not found on team {1}", playerId, team.name) );
        }
        List<BuffEffectResult> inGameBuffs  = new List<BuffEffectResult>();
        foreach( BuffEffectResult result in player.buffs )
        {
            BuffEffectDefResult buffDef     = GetSkillOfType(result.effectType);
            if( buffDef.buffType == BuffType.SkillGameBuff &&
                buffDef.playerRole == playerRole )
            {
                inGameBuffs.Add(result);
            }
        }
        return inGameBuffs;
    }

    public static PlayerAbilityId DeepLinkAbility(PlayerBase player)
    {
        // We want to deep link to the ability that has skill points available
        // If they are all on top, we want to go to batting vision / pitch focus
        List<PlayerAbilityId> abilities     = GetPlayerAbilities(player);
        // Abilities are checked in GetPlayerAbilities order, so the first one with an open
        // milestone wins.
        foreach(PlayerAbilityId ability in abilities)
        {
            if(CountOfNonSelectedAbilitiesForAttribute(player, ability) > 0)
            {
                return ability;
            }
        }
        return abilities[0];
    }

    /// <summary>
    /// Only the runner on first is checked, for a BaseBandit selection under any ability; no runner
    /// gives false, and whether the buff is active is not checked.
    /// </summary>
    public static bool HasBaseStealingSkill()
    {
        GamePlayer playerOnFirstRunner      = GameLogic.RunnerOnFirst();
        if( playerOnFirstRunner == null )
        {
            return false;
        }
        return HasSkillSelection(playerOnFirstRunner, BuffEffectType.BaseBandit);
    }

    /// <summary>
    /// value1 sums open milestones for players whose role is Pitcher and value2 for every other
    /// role.
    /// </summary>
    public static IntTuple SkillCountsByPlayerRoles
    {
        get
        {
            IntTuple tuple                  = new IntTuple();
            foreach (PlayerBase player in  ApplicationSession.Instance.activeUser.roster.players)
            {
                if (player.role == PlayerRole.Pitcher)
                {
                    tuple.value1            += CountOfAllAvailableAbilityPoints(player);
                }
                else
                {
                    tuple.value2            += CountOfAllAvailableAbilityPoints(player);
                }
            }
            return tuple;
        }
    }
    
    /// <summary>
    /// Writes step 1 only when HasReachedStoryProgressStep reports it unreached, so repeated calls
    /// don't rewrite the key.
    /// </summary>
    public static void RecordFTEStart()
    {
        if (!StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.skillsFTE, 1))
        {
             StoryProgressHelper.SetInt(StoryProgressKeys.skillsFTE, 1);
        }
    }

    /// <summary>
    /// Writes 2, the value IsSkillsFTEComplete and ShowSkillsFTEAfterPlayerGainedASkillFromTraining
    /// test for, unless it is already set.
    /// </summary>
    public static void RecordFTEComplete()
    {
        if (!StoryProgressHelper.MatchesStoryProgressValue(StoryProgressKeys.skillsFTE, 2))
        {
            StoryProgressHelper.SetInt(StoryProgressKeys.skillsFTE, 2);
        }
    }

    /// <summary>
    /// Uses its own key, skillsResetFTE, where 1 marks completion.
    /// </summary>
    public static void RecordResetFTEComplete()
    {
        if (!StoryProgressHelper.MatchesStoryProgressValue(StoryProgressKeys.skillsResetFTE, 1))
        {
            StoryProgressHelper.SetInt(StoryProgressKeys.skillsResetFTE, 1);
        }
    }

    /// <summary>
    /// The button uses a token when the user holds any reset items (balance above 0); the settings
    /// cost in premium currency is filled in either way.
    /// </summary>
    public static TokenButton.TokenButtonParams TokenParametersForSkillsReset()
    {
        TokenButton.TokenButtonParams buttonParams  = new TokenButton.TokenButtonParams();
        buttonParams.balance                = UserLogic.ResetPlayerSkillCount();
        buttonParams.useToken               = buttonParams.balance > 0;
        buttonParams.cost                   = ApplicationSession.Instance.settings.resetPlayerSkillsCost;
        buttonParams.itemType               = ItemType.PlayerSkillsReset;
        buttonParams.itemSize               = ItemSize.Small;
        buttonParams.currencyType           = CurrencyType.Premium;
        buttonParams.currencyStackSize      = CurrencyStackSize.XS;
        return buttonParams;
    }
    
    /// <summary>
    /// Always returns exactly three abilities, batting ones for batters and pitching ones for any
    /// other role, so abilities[0] in DeepLinkAbility always exists.
    /// </summary>
    private static List<PlayerAbilityId> GetPlayerAbilities(PlayerBase player)
    {
        List<PlayerAbilityId> abilityIds    = new List<PlayerAbilityId>();
        if( player.role == PlayerRole.Batter )
        {
            abilityIds.Add( PlayerAbilityId.BattingVision );
            abilityIds.Add( PlayerAbilityId.BattingPower );
            abilityIds.Add( PlayerAbilityId.BattingLuck );            
        }
        else
        {
            abilityIds.Add( PlayerAbilityId.PitchingFocus );
            abilityIds.Add( PlayerAbilityId.PitchingSpeed );
            abilityIds.Add( PlayerAbilityId.PitchingMojo );
        }
        return abilityIds;            
    }
}
