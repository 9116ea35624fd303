/*
 * Prepares opponent teams for head-to-head play. HandleOpponentTeams wraps server opponent results
 * in OpponentTeam records and stores them in the game data, sorted by rank. SetBias later fills in
 * the batting and pitching biases from the team's abilities through ScoutingLogic. Other members
 * check deep links for a preset opponent, report the price and affordability of unlocking more
 * opponents, and list starter-then-reliever pitchers for either side.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class OpponentLogic
{

	public OpponentLogic ()
	{
	}

	/// <summary>
	/// teamInfo and both biases start unset. SetBias only fills the biases, and teamInfo must be
	/// set before the pitcher list helper reads it.
	/// </summary>
	public class OpponentTeam
	{
		public OpponentResult team;
		public TeamInfoResult teamInfo;
		public float battingBias;
		public float pitchingBias;
	}

	public static OpponentTeam SetBias (OpponentTeam opponent)
	{
		opponent.battingBias = GenerateTeamBattingBias(opponent.team.TotalBattingAbility);
		opponent.pitchingBias = GeneratePitchingBias(opponent.team.pitchingAbility);
		return opponent;
	}

	public static bool HasDeepLinkOpponent(PlayGameDeepLink deepLink)
	{
		if (deepLink == null) return false;
		// Opponent links need an opponent and friendly-game links need a friend. Any other link
		// type counts as having none.
		if (deepLink is PlayOpponentDeepLink)
			return (deepLink as PlayOpponentDeepLink).opponent != null;
		if (deepLink is PlayFriendlyGameDeepLink)
			return (deepLink as PlayFriendlyGameDeepLink).friend != null;
		return false;
	}
	
	public static bool CanGetNewOpponents
	{
		get { return UserLogic.CanAffordBasicPurchase(ApplicationSession.Instance.settings.unlockAnotherOpponent); }
	}

	public static int NewOpponentsPrice
	{
		get { return ApplicationSession.Instance.settings.unlockAnotherOpponent; }
	}
	
	public static float GenerateTeamBattingBias(int teamBattingBias)
	{
		return ScoutingLogic.BattingBias(teamBattingBias);
	}
	
	public static float GeneratePitchingBias(int teamPitchingBias)
	{
		return ScoutingLogic.PitchingBias(teamPitchingBias);
	}
	
	public static ConfirmationCommand NoOpponents(BaseCommand parent)
	{
		return ConfirmationCommand.CreateConfirm(parent, StringTable.GetExpandedString("h2h.noOpponentsFound"), StringTable.GetExpandedString("h2h.noOpponentsFoundTitle"));
	}
	
	public static GameData HandleOpponentTeams(GameData gameData, List<OpponentResult> opponents, int? newOpponentPurchasePrice)
	{
		if (newOpponentPurchasePrice != null)
		{
			// A price sent with the results replaces the session's unlock price, which
			// CanGetNewOpponents and NewOpponentsPrice then report.
			ApplicationSession.Instance.settings.unlockAnotherOpponent = newOpponentPurchasePrice.Value;
		}
		
		// The previous suggestions are dropped, so the list holds only this response's opponents.
		gameData.suggestedOpponents.Clear();
		for(int i = 0; i < opponents.Count; i++)
		{
			OpponentTeam opponent = new OpponentTeam();
			opponent.team = opponents[i];
			
			gameData.suggestedOpponents.Add(opponent);
		}
		
		gameData.SortOpponentsByRank();
		
		return gameData;
	}

	private static List<PlayerBase> GenerateOpponentPitchersBiasList (OpponentTeam opponent) {
		var opponentPitcherBiases = new List<PlayerBase>();
		// Index 0 of the fielding lineup is the pitcher slot, so the starter comes first and the
		// relievers follow.
		opponentPitcherBiases.Add (ScoutingLogic.OpponentPlayerById (opponent.teamInfo.lineup.fieldingLineup [0], opponent.teamInfo.lineup.players));
		foreach (var relieverId in opponent.teamInfo.lineup.relievers)
			opponentPitcherBiases.Add(ScoutingLogic.OpponentPlayerById(relieverId, opponent.teamInfo.lineup.players));
		return opponentPitcherBiases;
	}

	private static List<PlayerBase> GeneratePitchersBiasList () {
		var starterSlot = StarterSlot;

		var opponentPitcherBiases = new List<PlayerBase>();
		// starterId.Value requires the slot to have a starter. Reading a null nullable throws.
		opponentPitcherBiases.Add(RosterLogic.GetPlayerById(starterSlot.starterId.Value));
		foreach (var relieverId in starterSlot.relieverIds)
			opponentPitcherBiases.Add(RosterLogic.GetPlayerById(relieverId));
		return opponentPitcherBiases;
	}

	private static PitcherSlotResult StarterSlot {
		get {
			var starter = RosterLogic.StartingPitcher;
			// Matches the pitcher slot whose starter is the roster's starting pitcher. Find gives
			// null when no slot matches.
			return ApplicationSession.Instance.pitcherSlots.Find(ps => ps.starterId == starter.id);
		}
	}
}
