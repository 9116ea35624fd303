/*
 * Holds tuning values supplied to the client: prices, unlock levels, skill and buff definitions,
 * league payouts and rewards, training and combine curves, clubhouse perks, achievements, VIP
 * levels and input length limits. Most tables are dictionaries keyed by strings, and
 * GetBasePayoutModifier shows the convention of keying them by an enum's name.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class SystemSettingsResult : BaseResult
    {
        public int homerunMeterMax;
        public int changeInfieldDepthCost;
        public int energizePitcherCost;
        public int resetPlayerSkillsCost;
        public List<int> loginBonusPicks;

        /// <summary>
        /// Skill milestone lists keyed by string, with one dictionary each for batters, starters
        /// and relievers.
        /// </summary>
        public Dictionary<string, List<TrainingMilestoneResult>> batterSkills;
        public Dictionary<string, List<TrainingMilestoneResult>> starterSkills;
        public Dictionary<string, List<TrainingMilestoneResult>> relieverSkills;
        public Dictionary<string, BuffEffectDefResult> buffEffectDefResults;
        public List<int> activeBatterUnlockLevels;
        public List<int> benchUnlockLevels;
        public Dictionary<string, List<LevelUpUnlockResult>> levelUpUnlocks;
        public int batterInterventionCost;
        public int playerSubstitutionCost;
        public int loginStreakPeriod;
        public double pitcherFadedTheshold;
        public double pitcherExhaustedTheshold;
        public int unlockPowerSwingLevel;
        public int unlockPlayerBoostLevel;
        public int unlockAnotherOpponent;
        public int unlockTeamBattingBoost;
        public int unlockTeamPitchingBoost;
        public int unlockLeaguesLevel;
        public int leagueEventDurationHours;
        public int inventoryStepSize;
        public int inventoryCap;
        public double coldStreakTrainingBonus;
        public double mlbPlayerTrainingModifier;
        public Dictionary<string, double> trainingHandBonusTable;
        public SystemMessageResult systemMessage;
        public Dictionary<string, double> leagueWinStreakBonusPoints;
        public Dictionary<string, List<Baseball.DAO.League.LeagueGroupReward>> leaguePositionRewardsTables;
        public Dictionary<string, double> leagueBasePayoutModifierTable;
        public LeagueDivision maxLeagueDivision;
        public int leagueDefaultGroupSize;
        public int revengeDailyAllowance;
        public bool enableLeagues;
        public int teamRenamePrice;

        /// <summary>
        /// Training and combine curves as Point2 lists; combineTargetMultipliers and combineChances
        /// hold one such list per string key.
        /// </summary>
        public List<Point2> trainingPointsPerLevel;
        public List<Point2> combineValueRankValues;
        public List<Point2> combineValueTrainingValues;
        public List<Point2> combineNumberOfSourcesMultiplier;
        public Dictionary<string, List<Point2>> combineTargetMultipliers;
        public Dictionary<string, List<Point2>> combineChances;
        public FriendSettings friendSettings;

        public int clubhouseUnlockLevel;
        public int clubhouseCreateCost;
        public int clubhouseMaxMemberCount;
        public int clubhousePerksMaxLevels;
        public int clubhousePerksLevelIncrement;
        public List<int> clubhousePerksBattingPrices;
        public List<int> clubhousePerksPitchingPrices;

        public DailyLoginRewards dailyLoginRewards;
        public int teamChemistryBonus;
        public List<AchievementResult> achievements;
        public List<VIPLevelResult> vipLevels;
        public int hiddenMenusUnlockLevel;
        public int friendlyHandoffInning;
        public List<int> leagueCheckpoints;

        // Input Validation
        public int feedMessageCharacterLimit;
        public int playerFirstNameCharacterLimit;
        public int playerLastNameCharacterLimit;

        /// <summary>
        /// Looks up the payout modifier under the division's enum name from ToString(). A division
        /// without an entry makes the Dictionary indexer throw KeyNotFoundException, and a null
        /// table throws NullReferenceException.
        /// </summary>
        public double GetBasePayoutModifier(LeagueDivision division)
        {
            return leagueBasePayoutModifierTable[division.ToString()];
        }

        /// <summary>
        /// Nested holder for the daily login reward items that dailyLoginRewards points to.
        /// </summary>
        public class DailyLoginRewards
        {
            public List<ItemResult> items;
        }
    }
}
