/*
 * Static queries and updates for the game in ApplicationSession.Instance.activeGameSession.
 * HandleGameSetup creates that GameSession, and almost every other member reads it through
 * GameSession or CurrentGame, so it must run first. Server results from pitches, simulations and
 * substitutions replace the stored Game. When a summary comes with them, SetGameSummary copies
 * team, roster, balance, league and clubhouse data back into the application session. The
 * remaining members derive home/away, batting/fielding and user/opponent sides from the inning
 * frame and team ids, and track per-session reminder flags for pitcher fatigue and batters
 * pitching.
 */
using Baseball.DAO;
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameLogic
{
	public static void HandleGameSetup(StartGameResult result)
	{
		// A fresh session per started game replaces any previous active session.
		GameSession session = new GameSession();
		session.id = result.game.interactiveState.id;
		session.game = result.game;
		session.numberOfFriends = result.numberOfFriends;
		session.relieverFriends = result.relieverFriends;
		// The server sends a relative delay. A value of 60000 becomes one minute after the current
		// UTC time.
		session.friendRelieversRefreshOn = System.DateTime.UtcNow.AddMilliseconds(result.friendRelieversRefreshOnDelta);
		session.awayTeamStats = result.awayTeamStats;
		session.homeTeamStats = result.homeTeamStats;
		ApplicationSession.Instance.activeGameSession = session;

		RosterLogic.UpdatePitcherSlot(result.pitcherSlotResult);
	}

	public static int ReliefPitcherCount => UserTeam.relievers.Count;

	public static int FriendsCount => GameSession.numberOfFriends;

	public static DateTime TimeToFriendRelieversBeingAvailable => GameSession.friendRelieversRefreshOn;

	public static GameTeam UserTeam
	{
		get
		{
			// The user is taken to be away whenever the home team's id differs from the user's
			// team id.
			if (HomeTeam.teamId != User.team.teamId)
			{
				return CurrentGame.awayTeam;
			}
			return CurrentGame.homeTeam;
		}
	}

	public static GameTeam OpponentTeam
	{
		get
		{
			if (HomeTeam.teamId != User.team.teamId)
			{
				return CurrentGame.homeTeam;
			}
			return CurrentGame.awayTeam;
		}
	}

	public static GameTeam HomeTeam => CurrentGame.homeTeam;

	public static GameTeam AwayTeam => CurrentGame.awayTeam;

	public static GameTeam BattingTeam => GetBattingTeam(CurrentGame.inning.frame);

	public static GameTeam FieldingTeam => GetFieldingTeam(CurrentGame.inning.frame);

	public static GameTeam GetBattingTeam(InningFrame inningFrame)
	{
		// Top frame: away bats and home fields. Any other frame reverses this.
		if (inningFrame == InningFrame.Top)
		{
			return CurrentGame.awayTeam;
		}
		return CurrentGame.homeTeam;
	}

	public static GameTeam GetFieldingTeam(InningFrame inningFrame)
	{
		if (inningFrame == InningFrame.Top)
		{
			return CurrentGame.homeTeam;
		}
		return CurrentGame.awayTeam;
	}

	/// <summary>
	/// IsHomeTeam is true in the bottom frame, so this returns the stats of whichever side is
	/// batting, not necessarily the user's.
	/// </summary>
	public static TeamStatsResults TeamStats => (!IsHomeTeam) ? ApplicationSession.Instance.activeGameSession.awayTeamStats : ApplicationSession.Instance.activeGameSession.homeTeamStats;

	public static bool IsUserTeamBatting => UserTeamBatsTop || UserTeamBatsBottom;

	private static bool UserTeamBatsTop => GameSession.game.inning.frame == InningFrame.Top && IsUserTeamAwayTeam;

	private static bool UserTeamBatsBottom => GameSession.game.inning.frame == InningFrame.Bottom && IsUserTeamHomeTeam;

	/// <summary>
	/// Reference comparison works because UserTeam returns the very object held as homeTeam or
	/// awayTeam.
	/// </summary>
	public static bool IsUserTeamHomeTeam => (object)UserTeam == (object)HomeTeam;

	public static bool IsUserTeamAwayTeam => (object)UserTeam == (object)AwayTeam;

	public static bool IsHomeTeam => GameSession.game.inning.frame == InningFrame.Bottom;

	public static bool CanEnergizePitcher => UserTeam.PitcherStats.fatigue < 1.0;

	public static bool DidUserTeamWin => WinningTeam.id == UserTeam.id;

	public static bool DidAwayTeamWin => WinningTeam.id == CurrentGame.awayTeam.id;

	public static bool IsPlayerOnTeam(GameTeam team, long playerId)
	{
		return team.players.Find((GamePlayer pl) => pl.id == playerId) != null;
	}

	public static bool IsHomerunMeterFull => GameSession.game.interactiveState.homerunMeterPoints >= Settings.homerunMeterMax;

	public static bool ShowPitcherWarning
	{
		get
		{
			if (IsUserTeamBatting)
			{
				return false;
			}
			// Reading this property sets the matching reminded flag, so each warning fires once
			// until HandleBatterInPitcherSlotReminder clears the flags. A second read returns
			// false.
			PitcherFatique fatigueValue = UserPitcherFatigueValue;
			if (fatigueValue == PitcherFatique.Faded && ShouldRemindOfFadedPitcher && !GameSession.remindedOfFadedPitcher)
			{
				GameSession.remindedOfFadedPitcher = true;
				return true;
			}
			if (fatigueValue == PitcherFatique.Exhausted && !GameSession.remindedOfExhaustedPitcher)
			{
				GameSession.remindedOfExhaustedPitcher = true;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// The faded reminder is suppressed only when the user leads by 3 or more in the ninth with the
	/// bases empty, e.g. up 4 in inning 9 with nobody on.
	/// </summary>
	private static bool ShouldRemindOfFadedPitcher => ScoreDifferential < 3 || CurrentInning.number != 9 || HasBaseRunners;

	public static bool IsArcadeBatterUp
	{
		get
		{
			if (IsUserTeamBatting)
			{
				// Arcade control comes either from a purchased next-batter intervention
				// (HandleTakeBatControl) or from the batter being listed in arcadeBatters.
				return CurrentGame.interactiveState.allowArcadeControlNextBatter || BatterIsArcade(CurrentBatter.id);
			}
			return false;
		}
	}

	public static bool BatterIsArcade(long playerId)
	{
		return BattingTeam.arcadeBatters.Contains(playerId);
	}

	/// <summary>
	/// A friendly game that must be handed off also counts as over.
	/// </summary>
	public static bool IsGameOver => GameSession.game.state == GameState.Finished || ShouldHandOffFriendlyGame;

	public static bool HasEnoughCurrency(int price, CurrencyType currencyType = CurrencyType.Premium)
	{
		// Currency types not listed in the switch fall through as having enough.
		bool hasEnough = true;
		switch (currencyType)
		{
		case CurrencyType.Basic:
			hasEnough = User.balance.basic >= price;
			break;
		case CurrencyType.ClubhouseBasicTicket:
			hasEnough = User.balance.clubhouseBasicTicketBalance >= price;
			break;
		case CurrencyType.ClubhousePremiumTicket:
			hasEnough = User.balance.clubhousePremiumTicketBalance >= price;
			break;
		case CurrencyType.Premium:
			hasEnough = User.balance.premium >= price;
			break;
		}
		return hasEnough;
	}

	public static bool ShowUmpire
	{
		get
		{
			// Only considered while fielding and after a batter replaced a pitcher. It is then
			// hidden if the current pitcher has the Pitcher role.
			if (IsUserTeamBatting || !GameSession.remindedOfBatterAsPitcher)
			{
				return false;
			}
			if (RosterLogic.GetPlayerById(GameSession.CurrentPlay.pitcher).role == PlayerRole.Pitcher)
			{
				return false;
			}
			return true;
		}
	}

	public static bool AllowChoice(int balanceAmount, int price)
	{
		// Any positive balance allows the choice. Otherwise premium must cover the price: balance
		// 0, price 5 and premium 3 gives false.
		if (balanceAmount > 0)
		{
			return true;
		}
		if (ApplicationSession.Instance.activeUser.balance.premium >= price)
		{
			return true;
		}
		return false;
	}

	public static string StreakIcon(PlayerStreakState state)
	{
		return (state != PlayerStreakState.Hot) ? AtlasHelper.coldStreakSprite : AtlasHelper.hotStreakSprite;
	}

	public static int ScoreDifferential => UserTeam.TotalRuns - OpponentTeam.TotalRuns;

	public static int AimCursorInnerRadius(int radius)
	{
		if (GameSession == null)
		{
			return radius;
		}
		// The inner radius grows with the PowerUp buff and the outer radius with InTheZone.
		// Non-positive buff values leave it unchanged.
		float modifier = SkillsLogic.GetPlayerBuffValue(CurrentBatter, BuffEffectType.PowerUp);
		if (modifier > 0f)
		{
			return GetModifiedRadius(radius, modifier);
		}
		return radius;
	}

	public static int AimCursorOuterRadius(int radius)
	{
		if (GameSession == null)
		{
			return radius;
		}
		float modifier = SkillsLogic.GetPlayerBuffValue(CurrentBatter, BuffEffectType.InTheZone);
		if (modifier > 0f)
		{
			return GetModifiedRadius(radius, modifier);
		}
		return radius;
	}

	private static int GetModifiedRadius(int radius, float modifier)
	{
		// Adds a flat 10 plus the floored scaled radius: radius 40 with modifier 0.25 gives 40 +
		// 10 + 10 = 60.
		return radius + 10 + Mathf.FloorToInt((float)radius * modifier);
	}

	public static GameTeam WinningTeam
	{
		get
		{
			// Ties go to the away team, so on equal runs DidUserTeamWin is true only when the user
			// is away.
			return (GameSession.game.homeTeam.TotalRuns <= GameSession.game.awayTeam.TotalRuns) ? GameSession.game.awayTeam : GameSession.game.homeTeam;
		}
	}

	public static GamePlayer CurrentBatter => BattingTeam.CurrentBatter;

	public static GamePlayer GetPlayerOnTeam(GameTeam team, long id)
	{
		return team.players.Find((GamePlayer p) => p.id == id);
	}

	public static List<GamePlayer> GetCurrentFielders()
	{
		GameTeam fieldingTeam = FieldingTeam;
		List<GamePlayer> currentFielders = new List<GamePlayer>(9);
		// Assumes at least nine fielding lineup ids. An id not found on the team yields a null
		// entry.
		for (int i = 0; i < 9; i++)
		{
			currentFielders.Add(GetPlayerOnTeam(fieldingTeam, fieldingTeam.fieldingLineup[i]));
		}
		return currentFielders;
	}

	public static List<GamePlayer> GetCurrentBatterRunners()
	{
		Game game = GameSession.game;
		if (game == null)
		{
			return null;
		}
		GameTeam battingTeam = BattingTeam;
		Inning inning = game.inning;
		// Always four entries: index 0 is the batter and 1 to 3 are first to third base, with null
		// for an empty base.
		List<GamePlayer> runners = new List<GamePlayer>(4);
		runners.Add(GetPlayerOnTeam(battingTeam, inning.batter.playerId));
		Runner[] onBase = new Runner[3]
		{
			inning.onFirst,
			inning.onSecond,
			inning.onThird
		};
		foreach (Runner runner in onBase)
		{
			runners.Add((runner == null) ? null : GetPlayerOnTeam(battingTeam, runner.playerId));
		}
		return runners;
	}

	public static GamePlayer RunnerOnFirst()
	{
		if (GameSession == null)
		{
			return null;
		}
		Game game = GameSession.game;
		if (game == null)
		{
			return null;
		}
		Inning inning = game.inning;
		return (inning.onFirst == null) ? null : GetPlayerOnTeam(BattingTeam, inning.onFirst.playerId);
	}

	public static bool HasBaseRunners
	{
		get
		{
			// True if any of the three bases is occupied.
			if (CurrentInning.onFirst == null && CurrentInning.onSecond == null)
			{
				return CurrentInning.onThird != null;
			}
			return true;
		}
	}

	public static GamePlayer ArcadeBatter => UserTeam.CurrentBatter;

	public static FriendResult FriendRelieverTeam(PlayerBase player)
	{
		return GameSession.relieverFriends.Find((FriendResult fr) => fr.teamId == player.teamId);
	}

	public static bool IsPlayerInUserLineup(PlayerBase player)
	{
		return UserTeam.players.Find((GamePlayer gp) => gp.id == player.id) != null;
	}

	public static PitcherFatique UserPitcherFatigueValue => GetPitcherFatigue(UserTeam.pitcher.fatigue);

	public static PitcherFatique GetPitcherFatigue(double rawFatigue)
	{
		// Lower raw fatigue means more tired. Exhausted is checked first and a value equal to a
		// threshold takes the worse category. With thresholds 0.2 and 0.5: 0.2 is Exhausted, 0.4
		// Faded, 0.6 Normal.
		if (rawFatigue <= Settings.pitcherExhaustedTheshold)
		{
			return PitcherFatique.Exhausted;
		}
		if (rawFatigue <= Settings.pitcherFadedTheshold)
		{
			return PitcherFatique.Faded;
		}
		return PitcherFatique.Normal;
	}

	public static float HomerunMeterPercentage(float value)
	{
		float maxValue = Settings.homerunMeterMax;
		return value / maxValue;
	}

	public static void HandleBatterInPitcherSlotReminder(long outgoingPlayerId, long incomingPlayerId)
	{
		GamePlayer outgoingPlayer = UserTeam.players.Find((GamePlayer gp) => gp.id == outgoingPlayerId);
		GamePlayer incomingPlayer = UserTeam.players.Find((GamePlayer gp) => gp.id == incomingPlayerId);
		// Both ids must be on the user's team. A batter replacing a pitcher enables ShowUmpire,
		// and every substitution re-arms both fatigue warnings for the incoming pitcher.
		if (outgoingPlayer.role == PlayerRole.Pitcher && incomingPlayer.role == PlayerRole.Batter)
		{
			GameSession.remindedOfBatterAsPitcher = true;
		}
		GameSession.remindedOfFadedPitcher = false;
		GameSession.remindedOfExhaustedPitcher = false;
	}

	public static void SetHomerunMeterForAtBat(bool setActive)
	{
		GameSession.HomeRunMeterActive = setActive;
	}

	public static void UpdateLineup(SubstitutePlayerResult result)
	{
		LineupUpdate(result);
	}

	public static void HandleCommit(ResolveGameSimResult result)
	{
		if (result != null && result.game != null)
		{
			// Queued plays are committed before the server's game replaces the local one.
			PlayLogic.CommitPlays();
			SetGame(result.game, result.gameSummary);
		}
	}

	public static void HandleResolvePitch(ResolveArcadePitchResult result)
	{
		if (result != null && result.game != null)
		{
			SetGame(result.game, result.gameSummary);
		}
	}

	private static void SetGame(Baseball.DAO.Game.Game game, GameSummaryResult summary)
	{
		GameSession.game = game;
		// The game is replaced even when no summary is supplied.
		if (summary != null)
		{
			SetGameSummary(summary);
		}
	}

	public static void HandleTakeBatControl(BatterInterventionResult result)
	{
		User.UpdateBalance(result.balance);
		GameSession.game.interactiveState.allowArcadeControlNextBatter = true;
	}

	public static void UpdateBoosts(List<BoostResult> boostResults)
	{
		foreach (BoostResult newboost in boostResults)
		{
			// Appended without checking for duplicates.
			ApplicationSession.Instance.boosts.Add(newboost);
		}
	}

	public static void IncrementArcadeAtBats()
	{
		GameSession.interactiveAtBatCount++;
	}

	public static LineupResult Lineup(GameTeam team)
	{
		LineupResult lineup = new LineupResult();
		lineup.battingLineup = team.battingLineup;
		lineup.fieldingLineup = team.fieldingLineup;
		lineup.bench = team.bench;
		lineup.relievers = team.relievers;
		lineup.players = new List<PlayerResult>();
		foreach (GamePlayer player in team.players)
		{
			PlayerBase plyer = player;
			PlayerResult pr = new PlayerResult(plyer);
			lineup.players.Add(pr);
		}
		return lineup;
	}

	private static void LineupUpdate(SubstitutePlayerResult result)
	{
		UserLogic.BalanceUpdate(result.balance);
		ApplicationSession.Instance.activeGameSession.game = result.game;
	}

	public static void HandlePurchasePlayerBoost(PurchasePlayerBattingBoostResult result)
	{
		CurrentBatter.isBattingBoosted = true;
		UserLogic.BalanceUpdate(result.balance);
	}

	public static Dictionary<string, string> GameEventData()
	{
		// Next game number: 12 games played gives "13", and missing stats give "1".
		int gameNum = ((User.team.stats == null) ? 1 : (User.team.stats.gamesPlayed + 1));
		Dictionary<string, string> args = new Dictionary<string, string>();
		args["gameNum"] = gameNum.ToString();
		args["inningNum"] = CurrentGame.inning.number.ToString();
		args["numAtBats"] = GameSession.interactiveAtBatCount.ToString();
		args["bigHitValue"] = CurrentGame.interactiveState.homerunMeterPoints.ToString();
		args["numOuts"] = CurrentGame.inning.outCount.ToString();
		args["currentBatter"] = BattingTeam.CurrentPlayerPosition.ToString();
		args["pitchCount"] = FieldingTeam.pitcher.pitchesThrown.ToString();
		return args;
	}

	public static PlaySummary LastPlayInInning
	{
		get
		{
			// Returns the first remaining play with three or more outs, otherwise the last
			// remaining play, or null when none remain.
			if (GameSession.remainingPlays == null || GameSession.remainingPlays.Count <= 0)
			{
				return null;
			}
			foreach (PlaySummary play in GameSession.remainingPlays)
			{
				if (play.outCount >= 3)
				{
					return play;
				}
			}
			return GameSession.remainingPlays[GameSession.remainingPlays.Count - 1];
		}
	}

	private static void SetGameSummary(GameSummaryResult summary)
	{
		GameSession.gameSummary = summary;
		ApplicationSession session = ApplicationSession.Instance;
		GameSession gameSession = session.activeGameSession;
		gameSession.gameSummary = summary;
		session.pendingFriendlyGames = summary.pendingFriendlyGames;
		User user = session.activeUser;
		// Level-up is detected before user.team is overwritten on the next line, so the order
		// matters.
		session.hasLeveled = summary.team.level > user.team.level;
		user.team = summary.team;
		if (summary.progressGoalValue.HasValue)
		{
			session.progressGoal.value = summary.progressGoalValue.Value;
		}
		RosterLogic.UpdateRoster(summary.lineup.players);
		UserLogic.BalanceUpdate(summary.balance);
		session.leagueMember = summary.leagueMember;
		session.pitcherSlots = summary.pitcherSlots;
		session.clubhouseMember = summary.clubhouseMember;
	}

	public static Game CurrentGame => GameSession.game;

	public static Inning CurrentInning => CurrentGame.inning;

	public static GameSession GameSession => ApplicationSession.Instance.activeGameSession;

	public static void ProcessInspiration(PlaySummary play)
	{
		// An Inspiration proc marks every bench and reliever player of the batting team as Hot.
		if (play.skillBattingProcs.Exists((Baseball.DAO.Results.BuffEffectResult r) => r.effectType == BuffEffectType.Inspiration))
		{
			List<long> playerIds = new List<long>();
			playerIds.AddRange(BattingTeam.bench);
			playerIds.AddRange(BattingTeam.relievers);
			List<GamePlayer> inspiredPlayers = BattingTeam.players.FindAll((GamePlayer p) => playerIds.Contains(p.id));
			foreach (GamePlayer player in inspiredPlayers)
			{
				player.streakState = PlayerStreakState.Hot;
			}
		}
	}

	public static bool IsFriendlyGame => CurrentGame.interactiveState.gameType == GameType.Friendly;

	/// <summary>
	/// With a handoff inning of 5, innings 1 to 4 are the first half.
	/// </summary>
	public static bool IsFriendlyFirstHalf => CurrentInning.number < ApplicationSession.Instance.settings.friendlyHandoffInning;

	public static bool IsFriendlyFirstHalfState
	{
		get
		{
			if (CurrentGame.interactiveState.friendlyGameState == FriendlyGameState.FirstHalf)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Hand off once the handoff inning is reached while the server state still says FirstHalf.
	/// </summary>
	public static bool ShouldHandOffFriendlyGame => IsFriendlyGame && !IsFriendlyFirstHalf && IsFriendlyFirstHalfState;

	private static User User => ApplicationSession.Instance.activeUser;

	private static SystemSettingsResult Settings => ApplicationSession.Instance.settings;
}
