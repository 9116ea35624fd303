/*
 * Turns app, gameplay, tutorial, video ad and purchase moments into named analytics events. The
 * public Log methods build an optional string dictionary of details and pass it through one
 * LogEvent. LogEvent adds shared fields (country, install data, currency balances) and the team
 * level, then hands everything to the analytics manager's CustomEvent with the enum name as the
 * event name. Init must run first: it stores the location string used for the Country field and
 * creates the manager and its anonymous session. Install-only events are dropped unless install
 * tracking is active, and several gameplay events are skipped when no game session exists.
 */
using Baseball.DAO;
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using static GooglePurchaseManager;
using System.Collections.Generic;
using UnityEngine;

public class EventLogic
{
	/// <summary>
	/// Each member's ToString() text is sent as the event name, so renaming a member changes the
	/// name recorded in analytics.
	/// </summary>
	public enum EventName
	{
		None,
		AppStarted,
		UpdateCheck,
		LoadingStarted,
		LoadingFinished,
		SwingTrainingStart,
		SwingTrainingEnd,
		TeamEditShown,
		Register,
		Handshake,
		DailyRewardSeen,
		DailyRewardCollected,
		MainMenuEntered,
		MainMenuPlay,
		OpponentAccepted,
		SelectNewOpponent,
		SelectBatterFTE,
		ViewPitcherRoster,
		StartingPitcherSelected,
		ViewBattingRoster,
		BattingOrderChanged,
		GameStarted,
		GameResumed,
		SimStarted,
		GameEnded,
		PitchNoSwing,
		PitchSwingContact,
		PitchSwingNoContact,
		PurchaseVerifyFailure,
		PurchaseCanceled,
		PurchaseStarted,
		PurchaseFailed,
		PurchaseSuccess,
		PurchaseSuccessUnknownTransaction,
		PurchaseAwaitingConfirmation,
		ConsumeFailed,
		StrikeoutSwinging,
		StrikeoutWatching,
		Walk,
		InPlayHit,
		InPlayError,
		InPlayOut,
		Level2,
		Level3,
		SpeedChanged,
		DefensivePause,
		ViewYourRelievers,
		ViewFriendRelievers,
		OffensivePause,
		ViewPinchHit,
		PromptTakeControl,
		PromptRelievePitcher,
		ConfirmPitcherGoingStrong,
		StartInningFrame,
		VideoProviderFailed,
		VideoProviderTimedOut,
		VideoAdStart,
		VideoAdLoadFailure,
		VideoAdComplete,
		VideoAdNoProviders,
        BattingTutorialAimerMove,
        BattingTutorialGuidedHit,
        BattingTutorialUnguidedHit,
        BattingTutorialUnguidedMiss,
        BattingTutorialComplete,
        BattingTutorialKeepPracticing,
        PlatformAuthTimeout
	}

	/// <summary>
	/// Set by Init and copied into every event's Country field; it stays null until Init runs.
	/// </summary>
	private static string locationData = null;

	/// <summary>
	/// Call before any Log method: the location lookup feeds AddCommonData, and LogEvent sends
	/// through the manager instance created here.
	/// </summary>
	public static void Init()
	{
		locationData = TORRIFENUtilities.LocationData();
		KontagentManager.Create();
		KontagentManager.instance.CreateAnonymousSession();
	}

	/// <summary>
	/// Returns a new dictionary on each call, so callers can add their own keys to it. Volume has
	/// two decimals, e.g. 0.5 becomes "0.50", and soundOn is "True" or "False".
	/// </summary>
	private static Dictionary<string, string> GetDeviceVolumeData()
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		result["deviceVolume"] = TORRIFENNativeUtilities.DeviceVolume.ToString("0.00");
		result["soundOn"] = TORRIFENNativeUtilities.IsSoundAvailable.ToString();
		return result;
	}
	
	#region Install Tracking

	public static void LogAppLaunch()
	{
		LogInstallEvent(EventName.AppStarted, "AppLaunch");
	}

	public static void LogUpdateCheck()
	{
		LogInstallEvent(EventName.UpdateCheck, "AppLaunch");
	}

	/// <summary>
	/// Loading start and finish go straight to LogEvent, so unlike the install events around them
	/// they are sent even when install tracking is off.
	/// </summary>
	public static void LogAppLaunchLoadStart()
	{
		LogEvent(EventName.LoadingStarted, "AppLaunch");
	}

	public static void LogAppLaunchLoadFinished(float durationSeconds)
	{
		// The duration is floored to whole seconds and sent as the numeric value, e.g. 3.9 s is
		// logged as 3. The int converts to int? and selects the public LogEvent overload.
		LogEvent(EventName.LoadingFinished, "AppLaunch", string.Empty, string.Empty, Mathf.FloorToInt(durationSeconds), GetDeviceVolumeData());
	}

    public static void LogPlatformAuthTimeout()
    {
        LogEvent(EventName.PlatformAuthTimeout, "AppLaunch");
    }

	public static void LogAppLaunchStartSwingTraining()
	{
		LogInstallEvent(EventName.SwingTrainingStart, "AppLaunch");
	}

	public static void LogAppLaunchCompletedSwingTraining()
	{
		LogInstallEvent(EventName.SwingTrainingEnd, "AppLaunch");
	}

	public static void LogAppLaunchTeamEditShown()
	{
		LogInstallEvent(EventName.TeamEditShown, "AppLaunch");
	}

	public static void LogAppLaunchHandshake()
	{
		LogInstallEvent(EventName.Handshake, "AppLaunch");
	}

	/// <summary>
	/// Registration is always logged and is not gated by install tracking.
	/// </summary>
	public static void LogAppLaunchRegister()
	{
		LogEvent(EventName.Register, "AppLaunch");
	}

	public static void LogDailyRewardsSeen()
	{
		LogEvent(EventName.DailyRewardSeen, "Daily Reward");
	}

	public static void LogDailyRewardsCollected()
	{
		LogEvent(EventName.DailyRewardCollected, "Daily Reward");
	}

	public static void LogMainMenuPlay()
	{
		LogEvent(EventName.MainMenuPlay, "Play", "MainMenu");
	}

	public static void LogMainMenuEntered()
	{
		LogEvent(EventName.MainMenuEntered, "Play", "MainMenu", string.Empty, GetDeviceVolumeData());
	}

	public static void LogSelectOpponent()
	{
		LogEvent(EventName.OpponentAccepted, "Play", "SelectOpponent");
	}

	public static void LogNewOpponent()
	{
		LogEvent(EventName.SelectNewOpponent, "Play", "SelectOpponent");
	}

    public static void LogPitcherRoster()
    {
        LogEvent(EventName.ViewPitcherRoster, "Play", "SelectPitcher");
    }

	public static void LogPitcherSelected()
	{
		LogEvent(EventName.StartingPitcherSelected, "Play", "SelectPitcher");
	}

    public static void LogBattingRoster()
    {
        LogEvent(EventName.ViewBattingRoster, "Play", "SelectBattingOrder");
    }

	public static void LogBattingOrderChange()
	{
		LogEvent(EventName.BattingOrderChanged, "Play", "SelectBattingOrder");
	}

	public static void LogSelectBatterFTE()
	{
		LogEvent(EventName.SelectBatterFTE, "Play", "SelectOpponent");
	}

	/// <summary>
	/// Only levels 2 and 3 have events; any other level logs nothing.
	/// </summary>
	public static void LogReachedLevel(int level)
	{
		if (level == 2)
		{
			LogEvent(EventName.Level2, "Play", "Level");
		}
		if (level == 3)
		{
			LogEvent(EventName.Level3, "Play", "Level");
		}
	}
	
	#endregion Install Tracking
	#region Game Start/End
	
	/// <summary>
	/// Starts from the volume data and adds the current sim speed and the batter count, so one
	/// event carries all four keys.
	/// </summary>
	public static void LogGamePlayGameStart(int batters)
	{
		Dictionary<string, string> data = GetDeviceVolumeData();
		data["speed"] = UserLogic.GetSimSpeed().ToString();
		data["batters"] = batters.ToString();
		LogEvent(EventName.GameStarted, "Gameplay", "Game", string.Empty, data);
	}

	public static void LogGameResumed()
	{
		LogEvent(EventName.GameResumed, "Gameplay", "Game");
	}

	public static void LogGameSimStarted()
	{
		LogEvent(EventName.SimStarted, "Gameplay", "Game");
	}

	public static void LogGamePlayGameEnd()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();

		// Returns without logging when there is no game session, because the outcome and scores
		// below read the session's teams.
		if (!ApplicationLogic.DoWeHaveAGameSession)
		{
			return;
		}

		Game game = ApplicationSession.Instance.activeGameSession.game;
		// The outcome text is built from string table entries, so it follows the current language
		// rather than being a fixed token.
		data["GameOutcome"] = GameLogic.DidUserTeamWin
			? string.Format("{0} {1}", StringTable.GetExpandedString("generic.you"), StringTable.GetExpandedString("generic.win"))
			: string.Format("{0} {1}", StringTable.GetExpandedString("generic.you"), StringTable.GetExpandedString("generic.lost"));
		data["PlayerScore"] = GameLogic.UserTeam.TotalRuns.ToString();
		data["OpponentScore"] = GameLogic.OpponentTeam.TotalRuns.ToString();

		LogEvent(EventName.GameEnded, "Gameplay", "Game", string.Empty, data);
	}

	#endregion Game Start/End
	#region In At Bat

	public static void LogGamePlayNoSwing(PrepareArcadePitchResult pitchResult, Vector2 pitchLocation)
	{
		// Outside a game session nothing is logged, because GetPitchData reads game state through
		// GameEventData.
		if (ApplicationLogic.DoWeHaveAGameSession)
		{
			LogEvent(EventName.PitchNoSwing, "Gameplay", "Pitch", string.Empty, GetPitchData(pitchResult, pitchLocation));
		}
	}

	public static void LogGamePlaySwingContact(PrepareArcadePitchResult pitchResult, Vector2 pitchLocation, Vector2 batLocation, float timing)
	{
		if (ApplicationLogic.DoWeHaveAGameSession)
		{
			LogEvent(EventName.PitchSwingContact, "Gameplay", "Pitch", string.Empty, GetPitchData(pitchResult, pitchLocation, batLocation, timing));
		}
	}

	public static void LogGamePlaySwingNoContact(PrepareArcadePitchResult pitchResult, Vector2 pitchLocation, Vector2 batLocation, float timing)
	{
		if (ApplicationLogic.DoWeHaveAGameSession)
		{
			LogEvent(EventName.PitchSwingNoContact, "Gameplay", "Pitch", string.Empty, GetPitchData(pitchResult, pitchLocation, batLocation, timing));
		}
	}

	/// <summary>
	/// Adds bat position and timing to the two-argument overload's keys, each with three decimals
	/// (e.g. 0.12345 becomes "0.123"). Contact and no-contact events therefore carry every no-swing
	/// key plus these three.
	/// </summary>
	private static Dictionary<string, string> GetPitchData(PrepareArcadePitchResult pitchResult, Vector2 pitchLocation, Vector2 batLocation, float timing)
	{
		Dictionary<string, string> result = GetPitchData(pitchResult, pitchLocation);
		
		result["BatXLocation"] = batLocation.x.ToString("F3");
		result["BatYLocation"] = batLocation.y.ToString("F3");
		result["Timing"] = timing.ToString("F3");

		return result;
	}
	
	/// <summary>
	/// Starts from GameEventData, so a current game and an active user are needed. Ball and strike
	/// counts are added only when an active game session exists; pitch speed has one decimal.
	/// </summary>
	private static Dictionary<string, string> GetPitchData(PrepareArcadePitchResult pitchResult, Vector2 pitchLocation)
	{
		Dictionary<string, string> result = GameLogic.GameEventData();

		if (ApplicationSession.Instance.activeGameSession != null)
		{
			Batter batter = ApplicationSession.Instance.activeGameSession.game.inning.batter;
			
			result["PitchCountBalls"] = batter.ballCount.ToString();
			result["PitchCountStrikes"] = batter.strikeCount.ToString();
		}

		result["PitchType"] = pitchResult.pitch.pitchType.ToString();
		result["PitchSpeed"] = pitchResult.pitch.trajectorySpeed.ToString("F1");
		result["PitchXLocation"] = pitchLocation.x.ToString("F3");
		result["PitchYLocation"] = pitchLocation.y.ToString("F3");
		
		return result;
	}

	public static void LogGamePlayStrikeoutSwinging()
	{
		LogEvent(EventName.StrikeoutSwinging, "Gameplay", "AtBat");
	}

	public static void LogGamePlayStrikeoutWatching()
	{
		LogEvent(EventName.StrikeoutWatching, "Gameplay", "AtBat");
	}

	public static void LogGamePlayWalk()
	{
		LogEvent(EventName.Walk, "Gameplay", "AtBat");
	}

	public static void LogGamePlayHit()
	{
		// HitOutcome is the displayed pitch outcome of the session's current play; without a game
		// session nothing is logged.
		if (ApplicationLogic.DoWeHaveAGameSession)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data["HitOutcome"] = ApplicationSession.Instance.activeGameSession.CurrentPlay.displayPitchOutcome.ToString();

			LogEvent(EventName.InPlayHit, "Gameplay", "AtBat", string.Empty, data);
		}
	}

	public static void LogGamePlayError()
	{
		LogEvent(EventName.InPlayError, "Gameplay", "AtBat");
	}

	public static void LogGamePlayOut()
	{
		LogEvent(EventName.InPlayOut, "Gameplay", "AtBat");
	}

	#endregion In At Bat
	#region GameSim
	
	/// <summary>
	/// Sends a StartInningFrame event with scores taken from the last play of the inning. It
	/// returns without logging when there is no such play.
	/// </summary>
	public static void LogPlaySimOutcomes()
	{
		Dictionary<string, string> data = GameEventData();
		PlaySummary lastPlay = GameLogic.LastPlayInInning;

		if (lastPlay == null)
		{
			return;
		}

		// Totals the entries of the play's runs collection, e.g. runs of 1, 0 and 2 give 3.
		int runsScored = 0;
		foreach (var score in lastPlay.runs)
		{
			runsScored += score;
		}

		// In a top frame runsScored fills awayScore and the fielding team's total fills homeScore;
		// in a bottom frame they swap. For a top frame with runsScored 3 and a fielding total of
		// 5, home is "5" and away is "3".
		bool isTop = lastPlay.inningFrame == InningFrame.Top;
		data["homeScore"] = isTop ? GameLogic.FieldingTeam.TotalRuns.ToString() : runsScored.ToString();
		data["awayScore"] = isTop ? runsScored.ToString() : GameLogic.FieldingTeam.TotalRuns.ToString();

		LogGameEvent(EventName.StartInningFrame, data);
	}

	/// <summary>
	/// Adds the current sim speed to the game snapshot. Like every LogGameEvent call, it is sent
	/// under Gameplay/SIM with no numeric value.
	/// </summary>
	public static void LogSpeedChanged()
	{
		Dictionary<string, string> data = GameEventData();
		data["speed"] = UserLogic.GetSimSpeed().ToString();
		LogGameEvent(EventName.SpeedChanged, data);
	}

    /// <summary>
    /// The miss reason is stored as given under missedDueTo.
    /// </summary>
    public static void LogBattingTutorialMissedToHitUnguided(string missReason)
    {
		Dictionary<string, string> data = new Dictionary<string, string>();
		data["missedDueTo"] = missReason;
		LogBattingTutorialEvent(EventName.BattingTutorialUnguidedMiss, data);
	}
	#endregion GameSim
	#region Events
	
	/// <summary>
	/// Uses the full game snapshot, so it needs a current game and an active user.
	/// </summary>
	public static void LogGameEvent(EventName eventName)
	{
		LogGameEvent(eventName, GameEventData());
	}

    public static void LogBattingTutorialEvent(EventName eventName)
    {
        // Passing null data is fine: LogEvent replaces it with an empty dictionary before adding
        // the common fields.
        LogBattingTutorialEvent(eventName, null);
    }

	public static void LogGameEvent(EventName eventName, Dictionary<string, string> data)
	{
		LogEvent(eventName, "Gameplay", "SIM", string.Empty, null, data);
	}

    public static void LogBattingTutorialEvent(EventName eventName, Dictionary<string, string> data)
    {
        LogEvent(eventName, "Gameplay", "BattingTutorial", string.Empty, null, data);
    }

	/// <summary>
	/// Every event ends up here. AddCommonData writes into the dictionary it is given, so a
	/// caller's dictionary comes back with the common keys added, and these overwrite any caller
	/// keys of the same name. Team level is null when there is no active user.
	/// </summary>
	public static void LogEvent(EventName eventName, string st1, string st2, string st3, int? value, Dictionary<string, string> data)
	{
		if (data == null)
		{
			data = new Dictionary<string, string>();
		}
		AddCommonData(data);

		KontagentManager.instance.CustomEvent(eventName.ToString(), st1, st2, st3, value, GetTeamLevel(), data);
	}

	/// <summary>
	/// Fills in a null numeric value and empty category strings. A five-argument call that ends
	/// with a dictionary resolves here, not to the public overload.
	/// </summary>
	private static void LogEvent(EventName eventName, string st1, string st2 = "", string st3 = "", Dictionary<string, string> data = null)
	{
		LogEvent(eventName, st1, st2, st3, null, data);
	}

	/// <summary>
	/// Sends nothing unless install tracking is active.
	/// </summary>
	private static void LogInstallEvent(EventName eventName, string st1, string st2 = "", string st3 = "", Dictionary<string, string> data = null)
	{
		if (ApplicationLogic.isInstallTrackingActive)
		{
			LogEvent(eventName, st1, st2, st3, data);
		}
	}

	/// <summary>
	/// Provider and placement fill the second and third category slots, and the error text goes
	/// into the data.
	/// </summary>
	public static void VideoProviderFailed(string provider, string placement, string error)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data["error"] = error;
		LogEvent(EventName.VideoProviderFailed, "VideoAd", provider, placement, null, data);
	}

	public static void VideoProviderTimedOut(string provider, string placement)
	{
		LogEvent(EventName.VideoProviderTimedOut, "VideoAd", provider, placement);
	}

	public static void VideoAdFailed(string provider, string placement)
	{
		LogEvent(EventName.VideoAdLoadFailure, "VideoAd", provider, placement);
	}

	public static void VideoAdStarted(string provider, string placement)
	{
		LogEvent(EventName.VideoAdStart, "VideoAd", provider, placement);
	}

	public static void VideoAdCompleted(string provider, string placement)
	{
		LogEvent(EventName.VideoAdComplete, "VideoAd", provider, placement);
	}

	/// <summary>
	/// Logged under the load-failure event name, with "No Provider" in the provider slot.
	/// </summary>
	public static void VideoAdNoProviders(string placement)
	{
		LogEvent(EventName.VideoAdLoadFailure, "VideoAd", "No Provider", placement);
	}

	#endregion Events
	#region Purchase

	public static void LogPurchase(string productId)
	{
	}

	public static void LogPurchaseStarted(Transaction transaction)
	{
		LogPurchaseProcessEvent(EventName.PurchaseStarted, transaction);
	}

	public static void LogPurchaseCanceled(Transaction transaction, string error)
	{
		LogPurchaseProcessError(EventName.PurchaseCanceled, transaction, error);
	}

	public static void LogPurchaseFailed(Transaction transaction, string error)
	{
		LogPurchaseProcessError(EventName.PurchaseFailed, transaction, error);
	}

	public static void LogPurchaseSuccess(Transaction transaction)
	{
		LogPurchaseProcessEvent(EventName.PurchaseSuccess, transaction);
	}

	public static void LogPurchaseAwaitingConfirmation(Transaction transaction)
	{
		LogPurchaseProcessEvent(EventName.PurchaseAwaitingConfirmation, transaction);
	}

	/// <summary>
	/// Records the error text, and the product id only when a transaction is supplied, so a null
	/// transaction still logs.
	/// </summary>
	private static void LogPurchaseProcessError(EventName name, Transaction t, string error)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data["error"] = error;
		if (t != null)
		{
			data["product"] = t.productId;
		}
		LogPurchaseProcessEvent(name, data);
	}

	/// <summary>
	/// Builds the data from the transaction. Every purchase event then shares the
	/// Credits/InAppPurchase/PurchaseProcessEvents categories through the dictionary overload
	/// below.
	/// </summary>
	private static void LogPurchaseProcessEvent(EventName name, Transaction transaction)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		AddTransactionData(data, transaction);
		LogPurchaseProcessEvent(name, data);
	}

	private static void LogPurchaseProcessEvent(EventName name, Dictionary<string, string> data)
	{
		LogEvent(name, "Credits", "InAppPurchase", "PurchaseProcessEvents", data);
	}

	/// <summary>
	/// For a GoogleTransaction, the order id, product id and purchase state come from its purchase
	/// record, and nothing is added when that record is null. Any other transaction adds only its
	/// product id.
	/// </summary>
	private static void AddTransactionData(Dictionary<string, string> data, Transaction transaction)
	{
		if (transaction is GoogleTransaction)
		{
			GoogleTransaction googleTransaction = transaction as GoogleTransaction;
			if (googleTransaction.googlePurchase != null)
			{
				AddTransactionData(data, googleTransaction.googlePurchase.orderId, googleTransaction.googlePurchase.productId, googleTransaction.googlePurchase.purchaseState.ToString());
			}
		}
		else
		{
			data["product"] = transaction.productId;
		}
	}

	private static void AddTransactionData(Dictionary<string, string> data, string transactionId, string productId, string state)
	{
		data["id"] = transactionId;
		data["product"] = productId;
		data["state"] = state;
	}

	#endregion Purchase
	#region Kontagent

	/// <summary>
	/// Numeric team level attached to every event, or null when there is no active user.
	/// </summary>
	private static int? GetTeamLevel()
	{
		if (ApplicationSession.Instance.activeUser != null)
		{
			return ApplicationSession.Instance.activeUser.team.level;
		}

		return null;
	}

	/// <summary>
	/// Country is always written, even when it is null. Install id and install date (as a Unix
	/// timestamp) are added only while install tracking is active, and the date only when one is
	/// stored. Balances and the depositor flag need an active user.
	/// </summary>
	private static void AddCommonData(Dictionary<string, string> data)
	{
		data["Country"] = locationData;

		if (ApplicationLogic.isInstallTrackingActive)
		{
			data["InstallGuid"] = PlayerPrefs.GetString("first.install.guid");
			System.DateTime? installTimestamp = PlayerPrefsHelper.GetDateTime("first.install.time");
			if (installTimestamp.HasValue)
			{
				data["InstallDate"] = DateTimeHelper.GetUnixTimestamp(installTimestamp.Value).ToString();
			}
		}

		if (ApplicationSession.Instance.activeUser != null)
		{
			BalanceResult balance = ApplicationSession.Instance.activeUser.balance;
			data["IsDirectPayer"] = balance.IsDepositor.ToString();
			data["CurrentSilverBalance"] = balance.basic.ToString();
			data["CurrentGoldBalance"] = balance.premium.ToString();
			data["LifetimeDeposits"] = balance.lifetimeDeposits.ToString();
		}
	}

	#endregion Kontagent
	#region Game Data
	
	/// <summary>
	/// Game state snapshot shared by pitch and sim events. It reads the current game, the active
	/// user and both teams with no null checks, so call it only during a game. gameNum falls back
	/// to "1" when the team has no stats.
	/// </summary>
	public static Dictionary<string, string> GameEventData()
	{
		Game game = GameLogic.CurrentGame;
		User user = ApplicationSession.Instance.activeUser;
		Dictionary<string, string> data = new Dictionary<string, string>();
		data["gameNum"] = user.team.stats != null ? user.team.stats.gamesPlayed.ToString() : "1";
		data["inningNum"] = game.inning.number.ToString();
		data["numAtBats"] = GameLogic.GameSession.interactiveAtBatCount.ToString();
		data["bigHitValue"] = game.interactiveState.homerunMeterPoints.ToString();
		data["numOuts"] = game.inning.outCount.ToString();
		data["currentBatter"] = GameLogic.BattingTeam.CurrentPlayerPosition.ToString();
		data["pitchCount"] = GameLogic.FieldingTeam.pitcher.pitchesThrown.ToString();

		return data;
	}

	#endregion Game Data
}
