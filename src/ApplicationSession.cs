/*
 * Keeps one process-wide ApplicationSession, reached through the static Instance, which stays null
 * until Init builds a fresh object. Calling Init again replaces that object, so every field set on
 * the old one is dropped. The class is mostly public fields for the user, server definitions,
 * league, friend and clubhouse state. A few helpers read those lists: lazy enumerators over skus,
 * milestones and logo definitions, and sku lookups over pitcher slots and team logos.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using Baseball.DAO.League;
using P31RestKit;
using System.Collections;

/// <summary>
/// Holds information about the current user and the state of the application under that users session.
/// </summary>
public class ApplicationSession {
	/// <summary>
	/// Backing field for Instance; it stays null until Init has run.
	/// </summary>
	private static ApplicationSession instance;
	public string sessionId;
	public User activeUser;

	public List<StadiumResult> stadiums;

	public SystemSettingsResult settings;

	/// <summary>
	/// Starts at normal speed until something assigns another value.
	/// </summary>
	public GameSession.SimSpeeds SimSpeed = GameSession.SimSpeeds.Norm;
	public List<BoostResult> boosts = new List<BoostResult>();

	public GameSession activeGameSession;

	public Dictionary<string, List<TrainingMilestoneResult>> trainingMilestones;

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

	public List<CurrencyDefResult> currencyDefs;

	/// <summary>
	/// Created empty here, unlike most collections in this class, which stay null until assigned.
	/// </summary>
	public Dictionary<string, int> trainingRankLevelCaps = new Dictionary<string, int>();

	public bool hasLeveled;

	public List<BundleDefResult> bundleDefs;

	public List<VirtualGoodResult> packDefs;

	public List<LightPlayerTemplate> mlbPlayers;

	public List<InAppPurchaseItem> inAppPurchaseItems = new List<InAppPurchaseItem>();

	public LeagueEvent leagueEvent;

	public LeagueGroup leagueGroup;

	public LeagueGroupMember leagueMember;

	public bool leagueCollectAvailable = false;
	public bool leaderboardCollectAvailable = false;

	public List<FriendResult> friends;

	public List<TeamLogoDefResult> teamLogoDefs = new List<TeamLogoDefResult>();
	public List<TeamLogoResult> teamLogos = new List<TeamLogoResult>();

	public bool IsLeagueMember
	{
		// Membership is derived only from leagueMember being set, so setting it to null is enough
		// to make this report false.
		get { return (leagueMember != null); }
	}

	public bool friendCollectAvailable = false;

	// Friend Chat Stuffs
	public bool hasUnreadFriendChatMessages;
	public FriendResult currentlySelectedFriend;
	// End Friend Chat Stuffs

	public string resumableGameId;

	public List<string> runningExperiments;

	public ClubhouseMemberResult clubhouseMember;
	public bool clubhouseActionRequired;

	public LoginBonusResult loginBonus;

	/// <summary>
	/// Starts at AllStar until assigned.
	/// </summary>
	public PlayerRank maxPlayerRank = PlayerRank.AllStar;

	public List<AchievementProgressResult> achievementsProgress;

	public UserVipStatusResult vipStatus;

	public PitcherSlotSettingsResult pitcherSlotSettings;

	public List<ItemResult> vipRewards;

	public LoginPromptResult loginPrompt;

	public int pendingFriendlyGames;

	public PlayerRenameDefResult playerRenameDef;

	public IntCurve CombineValueRankValues;
	public IntCurve CombineValueTrainingValues;
	public FloatCurve CombineNumberOfSourcesMultiplier;
	public Dictionary<PlayerRank, FloatCurve> CombineTargetMultipliers;
	public Dictionary<PlayerRank, FloatCurve> CombineChances;

	public static ApplicationSession Instance { get { return instance; } }

	public static void Init()
	{
		instance = new ApplicationSession();
	}

	public IEnumerable<string> GetAppStoreSkus
	{
		get 
		{ 
			// The iterator body runs only when the result is enumerated, so storeItems is read
			// then, not when the property is fetched; if it is still null at that point, the
			// foreach throws.
			foreach (var sir in storeItems) {
				yield return sir.sku;
			}
		}
	}
	
	public IEnumerable<KeyValuePair<string, List<TrainingMilestoneResult>>> GetTrainingMilestones
	{
		get 
		{ 
			// Yields the dictionary's own pairs, so each List value is the same list the session
			// holds.
			foreach (var pair in trainingMilestones) {
				yield return pair;
			}
		}
	}

	public IEnumerable<TeamLogoDefResult> TeamLogoDefs
	{
		get{
			foreach (var teamLogoDef in teamLogoDefs)
			{
				yield return teamLogoDef;
			}
		}
	}

	public PitcherSlotResult SlotBySku(string sku)
	{
		// Searches the singleton's pitcherSlots rather than this object's, so Init must have run;
		// List.Find returns null when no slot has the sku.
		return Instance.pitcherSlots.Find(s => s.sku == sku);
	}

	public List<PitcherSlotResult> AllPitcherSlots
	{
		// Returns the session's own list, so changes made by callers show up in the session.
		get { return pitcherSlots; }
	}

	public List<PitcherSlotDefResult> AllPitcherSlotDefs
	{
		get { return pitcherSlotDefs; }
	}

	public bool UserOwensLogoBySku(string sku)
	{
		// True when at least one owned logo has exactly this sku string.
		return (teamLogos.Find(l => l.sku == sku) != null);
	}

	public bool IsMLBLogo(string sku)
	{
		var entry = teamLogoDefs.Find(l => l.sku == sku);
		// False both when no definition has the sku and when the first matching one is not of type
		// MLB.
		return (entry != null && entry.logoType == TeamLogoType.MLB);
	}
}
