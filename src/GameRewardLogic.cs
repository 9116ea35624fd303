/*
 * Works out the coins, XP and league points that the active game session's summary awarded, for
 * display after a game. Public properties read the summary's rewards, its league rewards and its
 * league member through the private accessors at the bottom, each of which re-reads the session on
 * every call, so nothing is cached. The league-or-not choice made by IsLeagueOutcome decides where
 * the coin base amount and bonuses come from. The subtotal is always base plus bonuses, while
 * GameEarningTotal subtracts those same amounts from the user's current basic balance.
 */
using UnityEngine;
using Baseball.DAO.Results;
using Baseball.DAO.Game;
using Baseball.DAO.League;

public class GameRewardLogic
{
	public GameRewardLogic ()
	{
	}

	public static int GameEarningsBaseAmount {
		get {
			return BaseAmount;
				
		}
	}
	
	/// <summary>
	/// League games add the league coin total plus skill currency; other games use whatever part of
	/// TotalCurrency is not the base amount.
	/// </summary>
	public static int GameEarningsBonuses {
		get {
			return IsLeagueOutcome ? 
				LeagueRewardTotal :
				TotalNonLeagueCurrency;
		}
	}
	
	public static int GameEarningsSubTotal {
		get {
			return GameEarningsBaseAmount + GameEarningsBonuses;
		}
	}

	/// <summary>
	/// Subtracts base and bonuses from the current balance: with balance 1000, base 50 and bonuses
	/// 30 this yields 920.
	/// </summary>
	public static int GameEarningTotal {
		get {
			var currentTotal = ApplicationSession.Instance.activeUser.balance.basic;
			
			currentTotal -= GameEarningsBaseAmount;
			
			if (IsLeagueOutcome)
			{
				return currentTotal - LeagueRewardTotal;
			}
			return currentTotal - TotalNonLeagueCurrency;
		}
	}

	public static int GameEarningXPAmount
	{
		get {
			return GameRewards.outcomeXp;
		}
	}

	public static int GameEarningXpBonuses 
	{
		get {
			return GameRewards.difficultyXp + GameRewards.rematchXp + GameRewards.SkillXp;
		}
	}

	public static int GameEarningXpTotal 
	{
		get {
			return GameRewards.TotalXp;
		}
	}

	// League rewards are only applicable for league members

	public static int GameLeagueBaseAmount {
		get {
			return LeagueRewards.basePoints;
		}
	}

	public static int GameLeagueBonuses 
	{
		get {
			return LeagueRewards.revengePoints + LeagueRewards.streakPoints + LeagueRewards.standingsBonusPoints;
		}
	}

	/// <summary>
	/// Yields 0 when the summary has no league rewards, unlike the base and bonus properties above,
	/// which read them directly.
	/// </summary>
	public static int GameLeagueTotal {
		get {
			return LeagueRewards != null ? LeagueRewards.TotalPoints : 0;
		}
	}

	public static int LeagueMemberPoints {
		get {
			return LeagueMember.points;
		}
	}

	/// <summary>
	/// Example: 340 points after a game that awarded 25 gives 315.
	/// </summary>
	public static int LeagueMemberPointsPriorToRewards {
		get {
			return LeagueMember.points - GameLeagueTotal;
		}
	}

	public static int BaseAmount {
		get {
			// League games take the base coins from the league rewards, and other games take the
			// outcome currency.
			return IsLeagueOutcome ? LeagueRewards.baseCoins : GameRewards.outcomeCurrency;
		} 
		
	} 
	
	#region Private Accessors and Helpers
	
	/// <summary>
	/// Sometimes can't tell because of case in which there's no reward given (eg. Loss in progression game)
	/// </summary>
	/// <value><c>true</c> if is league member; otherwise, <c>false</c>.</value>
	/// 
	private static bool IsLeagueMember {
		get {
			return LeagueMember != null || LeagueRewards != null;
		}
	}
	
	/// <summary>
	/// Determines whether this is a league game outcome
	/// </summary>
	/// <value><c>true</c> if this instance is league game; otherwise, <c>false</c>.</value>
	private static bool IsLeagueOutcome {
		get {
			// Friendly games never count, and league rewards must exist. A non-null LeagueRewards
			// already makes IsLeagueMember true.
			return !GameLogic.IsFriendlyGame && IsLeagueMember && LeagueRewards != null;
		}
	}
	
	private static int LeagueRewardTotal
	{
		get {
			return LeagueRewards.TotalCoins + GameRewards.SkillCurrency;
		}
	}
	
	private static int TotalNonLeagueCurrency {
		get {
			// Because the non-league base amount is outcomeCurrency, this is TotalCurrency minus
			// outcomeCurrency: a total of 120 with an outcome of 80 gives bonuses of 40 and a
			// subtotal of 120.
			return GameRewards.TotalCurrency - GameEarningsBaseAmount;
		}
	}
	
	private static GameSummaryResult GameSummary {
		get {
			return ApplicationSession.Instance.activeGameSession.gameSummary;
		}
	}

	private static GameRewardsResult GameRewards {
		get {
			return GameSummary.rewards;
		}
	}

	private static LeagueGameRewardsResult LeagueRewards {
		get {
			return GameSummary.leagueRewards;
		}
	}
	
	private static LeagueGroupMember LeagueMember {
		get {
			return GameSummary.leagueMember;
		}
	} 

	#endregion
}
