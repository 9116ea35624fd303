/*
 * Gathers in one object the user, balance, team, roster and many definition lists: stadiums, store
 * items, bundles, packs, logos, currencies, boosts, pitcher slots and pitcher energy. It also
 * holds league, leaderboard, clubhouse, friends, VIP, login bonus and login prompt state. It has
 * no logic of its own, only public fields on top of BaseResult.
 */
using System.Collections.Generic;
using Baseball.DAO.League;

namespace Baseball.DAO.Results
{
    public class InitialDataResult : BaseResult
    {
        public UserResult user;
        public BalanceResult balance;
        public TeamResult team;
        public RosterResult roster;
        public List<StadiumResult> stadiums;
        public SystemSettingsResult settings;
        public List<TrainingCardResult> trainingCards;
        public BoostDefResult playerBattingBoost;
        public BoostDefResult teamBattingBoost;
        public BoostDefResult teamPitchingBoost;
        public QuickGameUnlockResult quickGameUnlock;
        public List<StoreItemResult> storeItems;
        public List<PitcherSlotResult> pitcherSlots;
        public List<PitcherSlotDefResult> pitcherSlotDefs;
        public List<PitcherEnergyDefResult> pitchEnergyDefs;
        public ProgressGoalResult progressGoal;
        public List<TeamLogoDefResult> teamLogoDefs;
        public List<TeamLogoResult> teamLogos;
        public List<CurrencyDefResult> currencyDefs;
        /// <summary>
        /// Keyed by string. PlayerBase.CreateAttribute reads a dictionary of this shape from
        /// ApplicationSession and looks it up by a PlayerRank's enum name.
        /// </summary>
        public Dictionary<string, int> trainingRankLevelCaps;
        public List<BundleDefResult> bundleDefs;
        public List<VirtualGoodResult> packDefs;
        public List<LightPlayerTemplate> mlbPlayers;
        public LeagueEvent leagueEvent;
        public LeagueGroup leagueGroup;
        public LeagueGroupMember leagueMember;
        public bool leagueCollectAvailable;
        public bool leaderboardCollectAvailable;
        public bool friendCollectAvailable;
        public string resumableGameId;
        public List<string> runningExperiments;
        public ClubhouseMemberResult clubhouseMember;
        public bool clubhouseActionRequired;
        public LoginBonusResult loginBonus;
        public List<AchievementProgressResult> achievementsProgress;
        public UserVipStatusResult vipStatus;
        /// <summary>
        /// This type's cap and regenPeriodMinutes are what PitcherSlotResult reads through
        /// ApplicationSession to compute pitcher energy.
        /// </summary>
        public PitcherSlotSettingsResult pitcherSlotSettings;
        public List<ItemResult> vipRewards;
        public LoginPromptResult loginPrompt;
        public int pendingFriendlyGames;
        public FriendsDataResult friendsData;
        public PlayerRenameDefResult playerRenameDef;
    }
}
