/*
 * Holds session-wide game rules built on ApplicationSession.Instance and the app config.
 * HandleInitialData copies the initial data result into the session, builds the training cost
 * curves from the system settings, then hands the progress goal and friends data to their logic
 * classes. Other members read the session and config: sim speeds pick between normal and alternate
 * tables for fast-speed users, install state lives in PlayerPrefs keys written once on first
 * install, and small handlers update the session after an abandoned game.
 */
using System;
using System.Collections.Generic;
using Baseball.DAO.Results;
using TORRIFEN.Extensions;

public static class ApplicationLogic
{
    public static void HandleInitialData(GetInitialDataRequest request)
    {
        InitialDataResult result = request.response.result;

        Session.stadiums = result.stadiums;
        Session.trainingCards = result.trainingCards;
        Session.storeItems = result.storeItems;
        Session.playerBattingBoost = result.playerBattingBoost;
        Session.teamBattingBoost = result.teamBattingBoost;
        Session.teamPitchingBoost = result.teamPitchingBoost;
        Session.quickGameUnlock = result.quickGameUnlock;
        Session.pitcherSlots = result.pitcherSlots;
        Session.pitcherSlotDefs = result.pitcherSlotDefs;
        Session.pitchEnergyDefs = result.pitchEnergyDefs;
        Session.teamLogoDefs = result.teamLogoDefs;
        Session.teamLogos = result.teamLogos;
        Session.currencyDefs = result.currencyDefs;
        Session.trainingRankLevelCaps = result.trainingRankLevelCaps;
        Session.bundleDefs = result.bundleDefs;
        Session.packDefs = result.packDefs;
        Session.mlbPlayers = result.mlbPlayers;
        Session.leagueEvent = result.leagueEvent;
        Session.leagueGroup = result.leagueGroup;
		Session.leagueMember = result.leagueMember;
        Session.leagueCollectAvailable = result.leagueCollectAvailable;
        Session.leaderboardCollectAvailable = result.leaderboardCollectAvailable;
        Session.friendCollectAvailable = result.friendCollectAvailable;
        Session.resumableGameId = result.resumableGameId;
        Session.runningExperiments = result.runningExperiments;
        Session.clubhouseMember = result.clubhouseMember;
        Session.clubhouseActionRequired = result.clubhouseActionRequired;
        Session.loginBonus = result.loginBonus;
        Session.achievementsProgress = result.achievementsProgress;
        Session.vipStatus = result.vipStatus;
        Session.pitcherSlotSettings = result.pitcherSlotSettings;
        Session.vipRewards = result.vipRewards;
        Session.loginPrompt = result.loginPrompt;
        Session.pendingFriendlyGames = result.pendingFriendlyGames;
        Session.playerRenameDef = result.playerRenameDef;

        // Settings and curves are built after all plain fields are assigned, and the progress and
        // friends handling runs last.
        UpdateSystemSettings(result.settings);
        ProgressLogic.InitNewProgress(result.progressGoal);

        UserLogic.HandleFriendsData(result.friendsData);
    }

    private static void UpdateSystemSettings(SystemSettingsResult settings)
    {
        // The raw settings are kept as they are; the curve fields below are derived from them once
        // here, so a later change to Session.settings does not rebuild the curves.
        Session.settings = settings;

        // Training cost settings
        Session.CombineValueRankValues = IntCurve.FromPoints(settings.combineValueRankValues);
        Session.CombineValueTrainingValues = IntCurve.FromPoints(settings.combineValueTrainingValues);
        Session.CombineNumberOfSourcesMultiplier = FloatCurve.FromPoints(settings.combineNumberOfSourcesMultiplier);
        Session.CombineTargetMultipliers = ParseRankCurves(settings.combineTargetMultipliers);
        Session.CombineChances = ParseRankCurves(settings.combineChances);
    }

    private static Dictionary<PlayerRank, FloatCurve> ParseRankCurves(Dictionary<string, List<Point2>> input)
    {
        var output = new Dictionary<PlayerRank, FloatCurve>();
        foreach (var tag in input.Keys)
        {
            // Keys are parsed by name with ParseOrDefault; tags that parse to the same rank
            // overwrite one another, the last one enumerated winning.
            var rank = EnumHelper.ParseOrDefault<PlayerRank>(tag);
            output[rank] =  FloatCurve.FromPoints(input[tag]);
        }
        return output;
    }

    /// <summary>
    /// Applies the server's state after an abandoned game: player streaks go to the roster, and
    /// league member, team, pitcher slots and pending friendly games count are replaced.
    /// </summary>
    public static void HandleAbandonGame(AbandonGameResult result)
    {
        RosterLogic.UpdateRoster(result.playerStreaks);
		Session.leagueMember = result.leagueGroupMember;
        Session.activeUser.team = result.team;
        Session.pitcherSlots = result.pitcherSlots;
        UpdateFriendlyGamesCount(result.pendingFriendlyGames);
    }

    public static void UpdateFriendlyGamesCount(int newCount)
    {
        Session.pendingFriendlyGames = newCount;
    }

    public static void CancelResumableGame()
    {
        // Clearing the id makes IsGameResumeAvailable false.
        Session.resumableGameId = null;
    }

    public static bool IsUserTeam(long teamId)
    {
		return Session.activeUser.team.id == teamId;
	}
    
    public static bool IsUserTeam(string actor)
    {
        // Compares against the decimal text of the team id, so actor "42" matches team 42 but
        // "042" does not.
        return Session.activeUser.team.id.ToString() == actor;
    }

    // first install time
    public static DateTime? GetInstallTime
    {
        get
        {
            // Null until MarkInstalled has stored a time; ad view limits then skip the
            // install-period check.
            return PlayerPrefsHelper.GetDateTime(key_first_install_time);
        }
    }

    // record install time and guid if this is a new install, verify that it's a new install with has key for install
    public static void MarkInstalled()
    {
        // Gated on the first.install key alone, so later calls do nothing, and removing the guid
        // with EndInstallTracking does not cause a new guid or time to be written.
        if (!UnityEngine.PlayerPrefs.HasKey(key_first_install))
        {
            // don't bother storing a bool pref, just the fact that we've did something on that account
            PlayerPrefsHelper.SetInt(key_first_install, 1);

            // track guid for life of install
            UnityEngine.PlayerPrefs.SetString(key_first_install_guid, Guid.NewGuid().ToString());

            // track time on install
            PlayerPrefsHelper.SetDateTime(key_first_install_time, DateTime.UtcNow);

            // save
            UnityEngine.PlayerPrefs.Save();
        }
    }

    public static bool isInstallTrackingActive
    {
        get
        {
            // True from first install until EndInstallTracking removes the guid key.
            return UnityEngine.PlayerPrefs.HasKey(key_first_install_guid);
        }
    }

    public static void EndInstallTracking()
    {
        PlayerPrefsHelper.RemovePref(key_first_install_guid);
        UnityEngine.PlayerPrefs.Save();
    }

    public static bool ShowedAssetLoadingMessage()
    {
        // Returns false on the first call and sets the flag so later calls return true; unlike
        // MarkInstalled this does not call PlayerPrefs.Save.
        if (!UnityEngine.PlayerPrefs.HasKey(key_first_install_assetLoadingMessage))
        {
            PlayerPrefsHelper.SetInt(key_first_install_assetLoadingMessage, 1);
            return false;
        }

        return true;
    }

    public static bool MeetsDeviceSpec(AppConfigVars.DeviceSpec deviceSpec)
    {
        // The low-memory and high-memory specs take opposite results of the same device check.
        switch (deviceSpec)
        {
            case AppConfigVars.DeviceSpec.NoDevices:
                return false;
            case AppConfigVars.DeviceSpec.LowMemoryDevices:
                return TORRIFENUtilities.IsLowMemoryDevice();
            case AppConfigVars.DeviceSpec.HighMemoryDevices:
                return !TORRIFENUtilities.IsLowMemoryDevice();
            case AppConfigVars.DeviceSpec.AllDevices:
                return true;
            default:
                UnityEngine.Debug.LogError("Unknown device spec: " + deviceSpec);
                return false;
        }
    }

    public static bool DoWeHaveAGameSession
    {
        get
        {
            return Session.activeGameSession != null;
        }
    }

    public static bool IsGameResumeAvailable
    {
        get
        {
            return Session.resumableGameId != null;
        }
    }

    public static bool IsWinStreakActive
    {
        get
        {
            // A missing league member counts as no active streak.
            return Session.leagueMember != null && Session.leagueMember.IsStreakActive;
        }
    }

    public static bool ShowHiddenMenus
    {
        get
        {
            // Unlocks when the team level reaches the settings threshold; with a threshold of 10,
            // level 10 shows the menus and level 9 does not.
            return Session.activeUser.team.level >= Session.settings.hiddenMenusUnlockLevel;
        }
    }

    public static BoostDefResult PlayerBoostDef
    {
        get
        {
            return Session.playerBattingBoost;
        }
    }

    public static BoostDefResult TeamPitchingDef
    {
        get
        {
            return Session.teamPitchingBoost;
        }
    }

    public static BoostDefResult TeamBattingDef
    {
        get
        {
            return Session.teamBattingBoost;
        }
    }

    public static string ResumableGameId
    {
        get
        {
            return Session.resumableGameId;
        }
    }

    public static float SimSpeedMultiplier
    {
        get
        {
            GameSession.SimSpeeds selectedSpeed = UserLogic.GetSimSpeed();
            // Speeds outside Slow, Norm and Fast keep the neutral 1.0 multiplier.
            float multiplier = 1.0f;

            switch (selectedSpeed)
            {
                case GameSession.SimSpeeds.Slow:
                    multiplier = SlowSpeed;
                    break;
                case GameSession.SimSpeeds.Norm:
                    multiplier = NormSpeed;
                    break;
                case GameSession.SimSpeeds.Fast:
                    multiplier = FastSpeed;
                    break;
            }

            return multiplier;
        }
    }
    
    /// <summary>
    /// Same selection as SimSpeedMultiplier but from the outcome speed tables; an unmatched speed
    /// also yields 1.0.
    /// </summary>
    public static float OutcomeMultiplier
    {
        get
        {
            GameSession.SimSpeeds selectedSpeed = UserLogic.GetSimSpeed();
            float multiplier = 1.0f;

            switch (selectedSpeed)
            {
                case GameSession.SimSpeeds.Slow:
                    multiplier = SlowOutcomeSpeed;
                    break;
                case GameSession.SimSpeeds.Norm:
                    multiplier = NormOutcomeSpeed;
                    break;
                case GameSession.SimSpeeds.Fast:
                    multiplier = FastOutcomeSpeed;
                    break;
            }

            return multiplier;
        }
    }

    public static float SimChangeSidesSpeed
    {
        get
        {
            // Keyed on IsLudicrous: the fast tween time applies only in that mode, otherwise the
            // normal one.
            return UserLogic.IsLudicrous ? AppConfigVars.simChangeSidesTweenTimes.fastSpeed : AppConfigVars.simChangeSidesTweenTimes.normalSpeed;
        }
    }

    public static float SimInBetweenSlow
    {
        get
        {
            // Fast-speed users read the alternate in-between times and others the standard ones;
            // the Norm and Fast variants below follow the same rule.
            return UserLogic.IsFastSpeedUser ? AppConfigVars.alternateSimInBetweenTimes.slowSpeed : AppConfigVars.simInBetweenTimes.slowSpeed;
        }
    }

    public static float SimInBetweenNorm
    {
        get
        {
            return UserLogic.IsFastSpeedUser ? AppConfigVars.alternateSimInBetweenTimes.normalSpeed : AppConfigVars.simInBetweenTimes.normalSpeed;
        }
    }

    public static float SimInBetweenFast
    {
        get
        {
            return UserLogic.IsFastSpeedUser ? AppConfigVars.alternateSimInBetweenTimes.fastSpeed : AppConfigVars.simInBetweenTimes.fastSpeed;
        }
    }

    public static List<Baseball.DAO.League.LeagueGroupReward> RewardsForDivision(LeagueDivision division)
    {
        // Tables are keyed by the division's enum name; a division without a table throws
        // NotSupportedException instead of returning an empty list.
        if (!Session.settings.leaguePositionRewardsTables.ContainsKey(division.ToString()))
        {
            throw new NotSupportedException("no rewards for division " + division);
        }

        return Session.settings.leaguePositionRewardsTables[division.ToString()];
    }

    public static ConfirmationCommand NotImplemented(BaseCommand parent)
    {
        return ConfirmationCommand.Create(parent, ConfirmationPanel.ConfirmationType.Confirm, null, "COMING SOON", "NOT YET IMPLEMENTED", null, false);
    }
    
    // HELPERS

    // normalized speed multipliers

    private static float SlowSpeed
    {
        get
        {
            // Each speed property picks the alternate table for fast-speed users, so the same
            // selected speed can give different multipliers for two users.
            return UserLogic.IsFastSpeedUser ? AppConfigVars.alternateSimSpeeds.slowSpeed : AppConfigVars.simSpeeds.slowSpeed;
        }
    }

    private static float NormSpeed
    {
        get
        {
            return UserLogic.IsFastSpeedUser ? AppConfigVars.alternateSimSpeeds.normalSpeed : AppConfigVars.simSpeeds.normalSpeed;
        }
    }

    private static float FastSpeed
    {
        get
        {
            return UserLogic.IsFastSpeedUser ? AppConfigVars.alternateSimSpeeds.fastSpeed : AppConfigVars.simSpeeds.fastSpeed;
        }
    }

    private static float SlowOutcomeSpeed
    {
        get
        {
            return UserLogic.IsFastSpeedUser ? AppConfigVars.alternateOutcomeSpeeds.slowSpeed : AppConfigVars.outcomeSpeeds.slowSpeed;
        }
    }

    private static float NormOutcomeSpeed 
    {
        get
        {
            return UserLogic.IsFastSpeedUser ? AppConfigVars.alternateOutcomeSpeeds.normalSpeed : AppConfigVars.outcomeSpeeds.normalSpeed;
        }
    }
   
    private static float FastOutcomeSpeed
    {
        get
        {
            return UserLogic.IsFastSpeedUser ? AppConfigVars.alternateOutcomeSpeeds.fastSpeed : AppConfigVars.outcomeSpeeds.fastSpeed;
        }
    }

    private static AppConfigVars AppConfigVars
    {
        get
        {
            return AppConfigRepository.instance.AppConfigVars;
        }
    }

    private static ApplicationSession Session
    {
        get
        {
            return ApplicationSession.Instance;
        }
    }
    
    public static void OpenHelpRequestUrl(string referrer)
    {
        var session = ApplicationSession.Instance;
        // With no active user the referral code is empty rather than null, so the format still
        // fills every placeholder.
        string referralCode = session.activeUser != null ? session.activeUser.userResult.referralCode : string.Empty;
        string formPrefill = EnvironmentConfig.instance.userInteraction.feedback;
        // The feedback setting is a format string whose {0}, {1} and {2} receive the short
        // version, the referrer and the referral code.
        string url = string.Format(formPrefill, TORRIFENUtilities.GetShortVersionString(), referrer, referralCode);
        UnityEngine.Debug.LogWarning("version: " + TORRIFENUtilities.GetShortVersionString());
        UnityEngine.Debug.LogWarning("url: " + url);
        UnityEngine.Application.OpenURL(url);
    }

    // CONSTANTS

    private const string key_first_install = "first.install";
    /// <summary>
    /// PlayerPrefs keys for install tracking; the guid key is the only one EndInstallTracking
    /// removes.
    /// </summary>
    private const string key_first_install_guid = "first.install.guid";
    private const string key_first_install_time = "first.install.time";
    private const string key_first_install_assetLoadingMessage = "first.install.assetLoadingMessage";
}
