/*
 * Declares the shared enumerations for items, currencies, players, leagues, buffs, purchases,
 * errors and gameplay outcomes, plus two small interfaces. Every member has an explicit number, so
 * the integer behind a name stays the same however members are reordered. A cast from an integer
 * that no member uses still succeeds, but it gives an unnamed value that Enum.IsDefined rejects.
 * Many of these enums have no zero member, so their default value matches no name.
 */
using System;
using UnityEngine;

/// <summary>
/// Values 3 and 22 are unassigned, so casting either gives an unnamed value. The three Clubhouse
/// names also appear in CurrencyType under other numbers (23 to 25 here, 13 to 15 there), so a cast
/// between the two enums would pick the wrong member; map them by name.
/// </summary>
public enum ItemType
{
	None = 0,

	BasicCurrencyPackage = 1,
	PremiumCurrencyPackage = 2,

	PlayerPack = 4,
	PitcherSlot = 5,
	PitcherEnergy = 6,
	TraningPack = 7,
	PlayerNameChange = 8,
	TeamLogo = 9,
	PlayerSkillsReset = 10,
	Bundle = 11,
	Pack = 12,
	Player = 13,
	TrainingCard = 14,
	PlayerBattingBoost = 15,
	TeamBattingBoost = 16,
	TeamPitchingBoost = 17,
	BatterIntervention = 18,
	PlayerSubstitution = 19,
	EnergizePitcher = 20,
	Inventory = 21,

	ClubhouseBasicTicket = 23,
	ClubhousePremiumTicket = 24,
	ClubhouseFame = 25,
}

/// <summary>
/// Has no zero member, so default(DevicePlatform) or an uninitialised field holds 0, which names no
/// platform.
/// </summary>
public enum DevicePlatform
{
	Apple = 1,
	Google = 2,
	UnityEditor = 3
}

public enum GameState
{
	Started = 1,
	Finished = 2,
}

public enum AchievementCategory
{
	None = 0,
	Gameplay = 1,
	Leagues = 2,
	General = 3,
}

public enum LogoType 
{ 
	Primary = 0, 
	Cap = 1,
	Patch = 2,
}

/// <summary>
/// The number in each name equals 64 &lt;&lt; value; for example, Size256 is 64 &lt;&lt; 2 = 256.
/// LeagueLogoSize starts from 128 instead, so Size128 is 1 here but 0 there.
/// </summary>
public enum LogoSize
{
	Size64 = 0,
	Size128 = 1,
	Size256 = 2,
	Size512 = 3,
}

public enum ItemSize 
{ 
	Small = 0,
	Large = 1,
}

public enum CurrencyStackSize
{
	XS = 0,
	S = 1,
	M = 2,
	L = 3,
	XL = 4,
}

public enum PlayerType 
{ 
	TORRIFEN = 1, 
	MLB = 2, 
}

public enum CurrencyType
{
	Basic = 1,
	Premium = 2,
	Real = 3,
	PlayerRenameToken = 4,
	PlayerSkillsResetToken = 5,
	PlayerBattingBoostToken = 6,
	TeamBattingBoostToken = 7,
	TeamPitchingBoostToken = 8,
	BatterInterventionToken = 9,
	PlayerSubstitutionToken = 10,
	EnergizePitcherToken = 11,
	TeamRenameToken = 12,
	ClubhouseBasicTicket = 13,
	ClubhousePremiumTicket = 14,
	ClubhouseFame = 15,
}

public enum PlayerRole
{
	None = 0,
	Pitcher = 1,
	Batter = 2,
}

/// <summary>
/// From A (2) through HallOfFame (7), the numbers equal those of the League members with matching
/// names, with Major pairing Majors at 5. Rookie and League.Minors share the number 1 but not a
/// name, and League puts Amateur at 0 where this enum has None.
/// </summary>
public enum PlayerRank 
{
	None = 0,
	Rookie = 1,
	A = 2,
	AA = 3,
	AAA = 4,
	Major = 5,
	AllStar = 6,
	HallOfFame = 7
}

public enum League
{
	Amateur = 0,
	Minors = 1,
	A = 2,
	AA = 3,
	AAA = 4,
	Majors = 5,
	AllStar = 6,
	HallOfFame = 7
}

/// <summary>
/// Numbers follow league * 3 + division, using League and Division values. For example, AA (3) with
/// DivII (2) gives 3 * 3 + 2 = 11, which is AAII. HallOfFame (7) has only the DivIII slot, 7 * 3 +
/// 1 = 22, and None (0) falls outside the formula.
/// </summary>
public enum LeagueDivision
{
	None = 0,

	AmateurIII = 1,
	AmateurII = 2,
	AmateurI = 3,

	MinorsIII = 4,
	MinorsII = 5,
	MinorsI = 6,

	AIII = 7,
	AII = 8,
	AI = 9,

	AAIII = 10,
	AAII = 11,
	AAI = 12,

	AAAIII = 13,
	AAAII = 14,
	AAAI = 15,

	MajorsIII = 16,
	MajorsII = 17,
	MajorsI = 18,

	AllStarIII = 19,
	AllStarII = 20,
	AllStarI = 21,

	HallOfFame = 22,
}

/// <summary>
/// Numbers run opposite to the numerals: DivIII is 1 and DivI is 3, the same order LeagueDivision
/// uses inside each league.
/// </summary>
public enum Division
{
	None = 0,
	DivIII = 1,
	DivII = 2,
	DivI = 3,
}

public enum PlayerHairType
{
	None = 0,
	Spikey = 1,
	Afro = 2,
	Flattop = 3,
}

public enum PlayerFacialHairType {
	None = 0,
	Mustache = 1,
	Goatee = 2,
	FullBeard = 3,
	Rapscallion = 4,
	Stubble = 5,
}

/// <summary>
/// Same numbers as BuffScope: Team is 1 and Player is 2.
/// </summary>
public enum BoostScope
{
	Team = 1,
	Player = 2,
}

/// <summary>
/// Numbers 1 to 6 share names with the first six BuffEffectType members, except at 6, which is
/// PitchingMojo here and PitchingLuck there.
/// </summary>
public enum PlayerAbilityId
{
	None = 0,
	BattingVision = 1,
	BattingPower = 2,
	BattingLuck = 3,
	PitchingFocus = 4,
	PitchingSpeed = 5,
	PitchingMojo = 6,
}

public enum PlayerHandedness
{
	Right = 1,
	Left = 2,
	Switch = 3,
}

public enum PlayerSkinTone 
{
	Caucasian = 1,
	Dark = 2,
	Albino = 3,
	Tan = 4,
	DarkTan = 5,
	LightDark = 6,
}

public enum PlayerHairColor 
{
	Blonde = 1,
	Black = 2,
	Brown = 3,
	DarkBrown = 4,
	Auburn = 5,
}

public enum PlayerSpecialization
{
	None = 0,
	Starter = 1,
	Reliever = 2,
	Catcher = 3,
	Infielder = 4,
	Outfielder = 5,
}

public enum PlayerStreakState
{
	None = 0,
	Hot = 1,
	Cold = 2,
}

/// <summary>
/// Numbers rise with the named chance, so Low &lt; Medium &lt; High compares as the names suggest,
/// and None (0) sorts below all three.
/// </summary>
public enum PlayerCombineUpgradeChance
{
	None = 0,
	Low = 1,
	Medium = 2,
	High = 3,
}

/// <summary>
/// Starts at 0 with no None member, so an uninitialised field reads as AddToReadingList.
/// </summary>
public enum AppleUIKitActivity
{
	AddToReadingList = 0,
	AirDrop = 1,
	AssignToContact = 2,
	CopyToPasteboard = 3,
	Mail = 4,
	Message = 5,
	OpenInIBooks = 6,
	PostToFacebook = 7,
	PostToFlickr = 8,
	PostToTencentWeibo = 9,
	PostToTwitter = 10,
	PostToVimeo = 11,
	PostToWeibo = 12,
	Print = 13,
	SaveToCameraRoll = 14,
}

/// <summary>
/// Only Valid is 0. Every failure sits between 21000 and 21008, with 21001 unlisted, so success is
/// the single value 0.
/// </summary>
public enum AppleVerifyReceiptStatus
{
	Valid = 0,
	InvalidJson = 21000,
	BadData = 21002,
	Invalid = 21003,
	InvalidSharedSecret = 21004,
	ServerNotAvailable = 21005,
	SubscriptionExpired = 21006,
	TestReceiptInProd = 21007,
	ProdReceiptInTest = 21008
}

/// <summary>
/// Success is 0 and the failures run from 1 to 6. OutdatedReceipt is set apart at 100, so a range
/// test such as status &lt;= UnexpectedError does not include it.
/// </summary>
public enum GooglePurchaseStatus
{
	Success = 0,
	Cancelled = 1,
	AlreadyConsumed = 2,
	AlreadyAwarded = 3,
	InvalidPayload = 4,
	InvalidProduct = 5,
	UnexpectedError = 6,
	OutdatedReceipt = 100
}

/// <summary>
/// Codes 100 to 104 are grouped apart from those starting at 1001. The sequence has gaps (1011,
/// 1017, 1021 to 1024 and others) and jumps from 1123 to 1234. A received integer may therefore
/// match no member, and ToString on it then returns the bare number.
/// </summary>
public enum ErrorCode
{
	UncaughtException = 100,
	MissingRequestBody = 101,
	InvalidRequestBody = 102,
	MissingSessionId = 103,
	MissingInvocationId = 104,

	SessionExpired = 1001,
	UserBanned = 1002,
	UnknownDevice = 1003,
	UnknownUser = 1004,
	NotDeviceOwner = 1005,
	DeviceAuthFailed = 1006,
	EmailPassAuthFailed = 1007,
	CurrencyPackageNotFound = 1008,
	StoreItemNotFound = 1009,
	StadiumNotFound = 1010,
	InvalidAppleReceipt = 1012,
	AppleReceiptServerUnavailable = 1013,
	InvalidLineup = 1014,
	InvalidTutorialState = 1015,
	InvalidOpponent = 1016,
	BasicCurrencyInsufficientFunds = 1018,
	PremiumCurrencyInsufficientFunds = 1019,
	InvalidGame = 1020,
	InvalidPlayer = 1025,
	InvalidPitch = 1028,
	InvalidPlayerSkill = 1029,
	RoleDoesntMatchPlayer = 1032,
	InvalidOutgoingSub = 1034,
	InvalidIncomingSub = 1035,
	BatterControlNotAllowed = 1036,
	BatterControlAlreadyAllowed = 1037,
	InappropriatePlayerRank = 1038,
	InvalidPlayerPackDefSku = 1039,
	RosterFull = 1040,
	InvalidCombinePlayer = 1041,
	InvalidPitcherSlotDefSku = 1042,
	InvalidPitcherSlot = 1043,
	PitcherAlreadyUsed = 1044,
	NotEligibleForPitcherSlot = 1045,
	InvalidPitcherSlotPlayer = 1046,
	PitcherSlotInsufficientEnergy = 1047,
	InvalidPitcherEnergyDefSku = 1048,
	PitcherSlotAlreadyOwned = 1049,
	InvalidBoost = 1050,
	InvalidTrainingPack = 1051,
	InvalidTrainingCard = 1052,
	PlayerRenameInsufficientFunds = 1054,
	EmailAlreadyRegistered = 1055,
	LogoDefNotFound = 1056,
	ResetPlayerSkillsInsufficientFunds = 1057,
	TooManyActiveBatters = 1058,
	InvalidBundle = 1059,
	AlreadyStarterBundleOwner = 1060,
	InvalidPack = 1061,
	RematchUnavailable = 1062,
	PlayerBattingBoostInsufficientFunds = 1063,
	TeamBattingBoostInsufficientFunds = 1064,
	TeamPitchingBoostInsufficientFunds = 1065,
	BatterInterventionInsufficientFunds = 1066,
	PlayerSubstitutionInsufficientFunds = 1067,
	PlayerAlreadyBoosted = 1068,
	TeamBattingAlreadyBoosted = 1069,
	TeamPitchingAlreadyBoosted = 1070,
	InvalidArcadeBatters = 1071,
	LoginBonusNoPicks = 1072,
	LoginBonusTooManyPicks = 1073,
	LoginBonusAlreadyPicked = 1074,
	InventoryFull = 1075,
	CouldNotCreateSession = 1076,
	OutdatedClientVersion = 1077,
	EnergizePitcherInsufficientFunds = 1078,
	EnergizePitcherNotAllowed = 1079,
	InventoryCap = 1080,
	InvalidEmail = 1081,
	InvalidPassword = 1082,
	GameCenterIdentifierAlreadyRegistered = 1083,
	GameCenterAuthFailed = 1084,
	BundleNoLongerAvailable = 1085,
	LoyaltyRewardAlreadyGranted = 1086,
	GameOver = 1088,
	GameSaveError = 1089,
	InvalidLeagueMemberCollectState = 1090,
	InvalidLeagueMember = 1091,
	InvalidLeaderboardParticipant = 1092,
	MaxRevengeGames = 1093,
	TeamRenameInsufficientFunds = 1094,
	InvalidReferralCode = 1095,
	AlreadyFriends = 1096,
	MaxReferralsRewarded = 1097,
	MaxFriends = 1098,
	NotAFriend = 1099,
	CannotFriendSelf = 1100,
	PlayGamesServicesIdentifierAlreadyRegistered = 1101,
	PlayGamesServicesAuthFailed = 1102,
	GameInProgress = 1103,
	InvalidGooglePurchaseData = 1104,
	InvalidClubhouseName = 1105,
	IneligibleForClubhouse = 1106,
	InvalidClubhouse = 1107,
	ClubhouseFull = 1108,
	ClubhouseActionNotAuthorized = 1109,
	ClubhouseTeamGoalInvalidState = 1110,
	ClubhouseBasicTicketInsufficientFunds = 1111,
	ClubhousePremiumTicketInsufficientFunds = 1112,
	AlreadyClubhouseMember = 1113,
	NotClubhouseMember = 1114,
	ClubhouseApplicantNotFound = 1115,
	ClubhousePerkMaxLevel = 1116,
	ClubhouseFameInsufficientFunds = 1117,
	InvalidPositionalPlayerSku = 1118,
	PositionalPlayerPackAlreadyOwned = 1119,
	DailyLoginBonusAlreadyClaimed = 1120,
	DailyLoginBonusNoScheduleForDate = 1121,
	AchievementDoesntExist = 1122,
	AchievementRewardAlreadyCollected = 1123,
	AchievementNotEligibleForReward = 1234,
	VipBonusNotEligibleForReward = 1235,
	FriendlyGameAlreadyInProgress = 1236,
	ClientTimeTooFarFromServerTime = 1237,
	FriendlyGameFinished = 1238,
	AlreadyUnlockedQuickGame = 1239,
	NotUnlockedQuickGame = 1240,
	NotPendingFriend = 1241,
	NotAcceptedFriend = 1242,
	FriendIsBlocked = 1243,
	NotFriendshipRecipient = 1244,
	CannotRemoveRecentlyAcceptedFriend = 1245,
	TeamIsNpc = 1246,
	TextExceedsCharacterLimit = 1247,
	TextIsEmpty = 1248,
	TextIsProfane = 1249,
	CannotRenameMLBPlayer = 1250,
}

/// <summary>
/// 2 is unassigned, so Story is 1 and League jumps to 3.
/// </summary>
public enum GameType
{
	Story = 1,
	League = 3,
	Friendly = 4,
}

public enum FriendlyGameClientState
{
	None = 0,
	Waiting = 1,
	PlayTurn = 2,
	Collect = 3,
	Expired = 4,
}

/// <summary>
/// Starts at 1 with no zero member. FriendlyGameClientState is a separate enum with its own
/// numbering, so a value of one cast to the other gives an unrelated member.
/// </summary>
public enum FriendlyGameState
{
	FirstHalf = 1,
	WaitingAcceptance = 2,
	SecondHalf = 3,
	Finished = 4,
	Abandoned = 5,
}

public enum FriendshipState
{
	None = 0,
	Accepted = 1,
	Pending = 2,
	Blocked = 3,
}

public enum BattingAimLock
{
	None = 0,
	X = 1,
	Y = 2,
}

public enum BattingAimMode
{
	Auto = 0,
	Relative = 1,
	Absolute = 2,
}

/// <summary>
/// Members 53 to 58 repeat the PlayerAbilityId order with a ClubhousePerk prefix, so each clubhouse
/// effect equals the ability id plus 52. For example, ClubhousePerkPitchingMojo is 52 + 6 = 58. The
/// numbers between 7 and 52 are individually named effects.
/// </summary>
public enum BuffEffectType
{
	None = 0,
	BattingVision = 1,
	BattingPower = 2,
	BattingLuck = 3,
	PitchingFocus = 4,
	PitchingSpeed = 5,
	PitchingLuck = 6,
	HomeRunHelper = 7,
	StrikeZoned = 8,
	BaseBandit = 9,
	SharpeningEye = 10,
	InAPinch = 11,
	MoneyWalk = 12,
	GoldenGlove = 13,
	FullCountFocus = 14,
	PushItToTheLimit = 15,
	InTheZone = 16,
	Eager = 17,
	MomentumMaker = 18,
	BaseGreed = 19,
	BonusForBases = 20,
	HotStart = 21,
	WillHitForCoins = 22,
	PowerUp = 23,
	OverTheWall = 24,
	ColdWorkout = 25,
	ErrorCorrection = 26,
	TradeableAsset = 27,
	MascotBench = 28,
	StellarWorkout = 29,
	RisingStar = 30,
	HotterThanHot = 31,
	Inspiration = 32,
	BetterBatter1 = 33,
	KChing = 34,
	BetterBatter2 = 35,
	ExcellencePays = 36,
	BaneOfLefties = 37,
	BaneOfRighties = 38,
	StrongWill = 39,
	WetBlanket = 40,
	IronMan1 = 41,
	Sprinter1 = 42,
	FrontRunner = 43,
	Underdog = 44,
	Vigilance = 45,
	NoHitWonder = 46,
	IronMan2 = 47,
	Sprinter2 = 48,
	HighHeat = 49,
	Closer = 50,
	Reliever = 51,
	OddMojo = 52,
	ClubhousePerkBattingVision = 53,
	ClubhousePerkBattingPower = 54,
	ClubhousePerkBattingLuck = 55,
	ClubhousePerkPitchingFocus = 56,
	ClubhousePerkPitchingSpeed = 57,
	ClubhousePerkPitchingMojo = 58,
}

public enum BuffScope
{
	Team = 1,
	Player = 2,
}

public enum BuffState
{
	Activated = 1,
	Deactivated = 2,
}

public enum BuffType
{
	Constant = 1,
	Game = 2,
	Charged = 3,
	SkillGameBuff = 4,
	SkillGameProc = 5,
	SkillTrainingBuff = 6,
	SkillUpgradeSourceBuff = 7,
	SkillUpgradeTargetBuff = 8,
	ClubhousePerk = 9,
}

public enum BundleType
{
	Starter = 1,
	Standard = 2,
	Unique = 3,
	Limited = 4,
}

/// <summary>
/// Numbers are consecutive from None (0) to Friends (24), and the screens of one area are listed
/// next to each other.
/// </summary>
public enum ClientDeepLink
{
	None = 0,
	Main = 1,
	Settings = 2,
	League = 3,
	LeagueStandings = 4,
	LeagueRevengeGames = 5,
	LeagueAllLeagues = 6,
	Clubhouse = 7,
	ClubhouseMembers = 8,
	ClubhousePerks = 9,
	ClubhouseSettings = 10,
	Store = 11,
	StorePacks = 12,
	StorePlayers = 13,
	StoreSpecials = 14,
	StoreVIP = 15,
	StoreGold = 16,
	StoreCoins = 17,
	Goals = 18,
	Leaderboards = 19,
	LeaderboardRewards = 20,
	AchievementsGeneral = 21,
	AchievementsGamePlay = 22,
	AchievementsLeagues = 23,
	Friends = 24,
}

public enum ClubhouseAccessType
{
	None = 0,
	Public = 1,
	Private = 2,
}

public enum ClubhouseFeedMessageType
{
	None = 0,
	System = 1,
	Chat = 2,
}

public enum ClubhouseGoalState
{
	None = 0,
	Initial = 1,
	Uncollected = 2,
	Collected = 3,
}

public enum ClubhouseGoalType
{
	None = 0,
	Hits = 1,
	Runs = 2,
	Wins = 3,
	Strikeouts = 4,
	HomeRuns = 5,
	Upgrades = 6,
	StolenBases = 7,
	PinchHitterHits = 8,
}

public enum ClubhouseMemberRole
{
	None = 0,
	Owner = 1,
	Officer = 2,
	Member = 3,
}

public enum ClubhouseMemberState
{
	None = 0,
	Joined = 1,
	Pending = 2,
}

public enum DisplayType
{
	All = 0,
	Info = 1,
	Dragable = 2,
	PositionAndInfo = 3,
}

public enum ErrorDialogAction
{
	None = 0,
	Close = 1,
	Retry = 2,
	Restart = 3,
}

public enum ExitResult
{
	None = 0,
	Exit = 1,
}

public enum FTESwingResult
{
	None = 0,
	Hit = 1,
	NoSwing = 2,
	QuickRelease = 3,
	Early = 4,
	Late = 5,
	Miss = 6,
	Swipe = 7,
}

/// <summary>
/// Lets any implementing type be turned into an Item through one call, so code that handles items
/// can accept any implementer.
/// </summary>
public interface IItem
{
	Item ToItem();
}

/// <summary>
/// Maps a time value to a point in 3D space through GetPosition.
/// </summary>
public interface ITrajectory
{
	Vector3 GetPosition(float time);
}

public enum InfieldDepth
{
	Standard = 1,
	DoublePlay = 2,
	InfieldIn = 3,
}

public enum InningFrame
{
	None = 0,
	Top = 1,
	Bottom = 2,
}

/// <summary>
/// Has a single member at 0, which is also the value of any uninitialised field of this type.
/// </summary>
public enum InterstitialAdVideoPlacement
{
	LoadGame = 0,
}

public enum LeaderboardStatistic
{
	None = 0,
	Wins = 1,
	Hits = 2,
	Runs = 3,
	Earnings = 4,
	HomeRuns = 5,
	Strikeouts = 6,
}

public enum LeagueGroupState
{
	Initializing = 1,
	Open = 2,
	Closed = 3,
	Finalized = 4,
}

/// <summary>
/// The number in each name equals 128 &lt;&lt; value; for example, Size512 is 128 &lt;&lt; 2.
/// </summary>
public enum LeagueLogoSize
{
	Size128 = 0,
	Size256 = 1,
	Size512 = 2,
}

public enum LevelUpUnlockType
{
	Item = 1,
	Feature = 2,
}

public enum OpponentDifficulty
{
	Easy = 1,
	Medium = 2,
	Hard = 3,
}

public enum PitchOutcome
{
	None = 0,
	Ball = 1,
	Strike = 2,
	FoulBall = 3,
	FieldingOut = 4,
	DoublePlay = 5,
	Single = 6,
	Double = 7,
	Triple = 8,
	HomeRun = 9,
	SacrificeFly = 10,
	Error = 11,
	Walk = 12,
	StrikeOut = 13,
	Bunt = 14,
	Grandslam = 15,
	TriplePlay = 16,
	WildPitch = 17,
	PassedBall = 18,
	Steffen = 19,
}

public enum PitchType
{
	None = 0,
	Changeup = 1,
	Curve = 2,
	Fork = 3,
	FourSeamFastball = 4,
	Slider = 5,
	TwoSeamFastball = 6,
}

/// <summary>
/// Normal is 0, so an uninitialised value reads as Normal.
/// </summary>
public enum PitcherFatique
{
	Normal = 0,
	Faded = 1,
	Exhausted = 2,
}

/// <summary>
/// There is no None member, so 0 means CaughtStealing.
/// </summary>
public enum PlayOutcome
{
	CaughtStealing = 0,
	StolenBase = 1,
}

public enum PlayerInfoEntryState
{
	Streak = 0,
	UpgradeReadiness = 1,
}

public enum PositionDeltaDirection
{
	None = 0,
	Up = 1,
	Down = 2,
}

/// <summary>
/// None is 0, and Bronze &lt; Silver &lt; Gold in number.
/// </summary>
public enum RewardTier
{
	None = 0,
	Bronze = 1,
	Silver = 2,
	Gold = 3,
}

/// <summary>
/// AtBat through Home rise along the base path, so comparing two of them shows which runner is
/// further along. Out is 6, above Home, so such a comparison must test for Out first.
/// </summary>
public enum RunnerOutcome
{
	None = 0,
	AtBat = 1,
	FirstBase = 2,
	SecondBase = 3,
	ThirdBase = 4,
	Home = 5,
	Out = 6,
}
