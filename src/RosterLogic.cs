/*
 * Reads and updates the active user's roster held in ApplicationSession: the players list, the
 * batting and fielding lineups as lists of player ids, the bench, the pitcher slots and buffs.
 * Read members resolve lineup ids against the players list, mostly through GetPlayerById, which
 * throws when an id has no player. Update methods take result objects and merge them into that
 * shared state, replacing entries in place, appending unknown ones and passing balance, clubhouse
 * and notification changes on to other logic classes. Every member is static and reads the session
 * at call time, so lazily enumerated properties see the roster as it is when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Game;
using UnityEngine;
using System.Collections;

using Baseball.DAO.Results;

/// <summary>
/// Manage the players on your roster and in your starting lineup
/// </summary>
public class RosterLogic
{
	/// <summary>
	/// Raised by UpdatePlayer after a roster entry is replaced; it starts as an empty lambda so
	/// Invoke works with no subscribers.
	/// </summary>
	public static Action<PlayerResult> OnPlayerUpdate = (p) => { };
	/***** Reads from the roster *****/

	public static PlayerResult StartingPitcher {
		get {
			// Returns the first pitcher in batting-lineup order; GetPlayerById throws if a lineup
			// id has no roster player, and the exception below is thrown when the lineup holds no
			// pitcher.
			foreach (long playerId in ApplicationSession.Instance.activeUser.roster.battingLineup) {
				var playerResult = RosterLogic.GetPlayerById (playerId);
				if (playerResult.role != PlayerRole.Pitcher) {
					continue;
				}
				
				return playerResult;
			}

			throw new NotImplementedException ("Could not find a starting pitcher on roster");
	}
}

	public static IEnumerable<PlayerResult> AllReliefPitchers {
		get {
			// Pitchers on the roster whose id is not in the batting lineup, yielded in roster
			// order; as an iterator, the filter runs against the roster as it stands when
			// enumerated.
			foreach (var p in ApplicationSession.Instance.activeUser.roster.players) {
				if (ApplicationSession.Instance.activeUser.roster.battingLineup.Contains (p.id)) {
					continue;
				}
				if (p.role != PlayerRole.Pitcher) {
					continue;
				}
				yield return p;
			}
		}
	}

	public static IEnumerable<PlayerResult> AllReservePlayers {
		get {
			// Every roster player not in the batting lineup, of any role, bench players included.
			foreach (var p in AllPlayersOnRoster) {
				if (ApplicationSession.Instance.activeUser.roster.battingLineup.Contains (p.id)) {
					continue;
				}
				yield return p;
			}
		}
	}

	/// <summary>
	/// Determines if the provided player is currently in active/starting lineup.
	/// A pitcher is which ever one is currenty active.
	/// A batter is either in the active, or on bench.
	/// </summary>
	/// <param name="player">Player.</param>
	public static bool PlayerIsInActiveLineup(PlayerResult player)
	{
		if (player.role == PlayerRole.Pitcher) {
			return PitcherIsInActiveLineup (player);
		}

		return BatterIsInActiveLineup (player);
	}

	public static bool PitcherIsInActiveLineup(PlayerResult player)
	{
		// A pitcher counts as active if any slot from AllPitcherSlots names it as starter or lists
		// it among relievers; a slot with a null starterId can still match through its relievers.
		var currentPitcher = ApplicationSession.Instance.AllPitcherSlots.Find (r => 
			(r.starterId != null && r.starterId == (int)player.id) || 
			r.relieverIds.Contains(player.id));
		return currentPitcher != null;
	}

	public static bool BatterIsInActiveLineup(PlayerResult player)
	{
		// Bench players count as active for batters, so this is true for anyone in either list.
		if(ApplicationSession.Instance.activeUser.roster.battingLineup.Contains(player.id))
		{
			return true;
		}
		if(ApplicationSession.Instance.activeUser.roster.bench.Contains(player.id))
		{
			return true;
		}
		return false;
	}

	public static bool IsBatterBattingRightHanded(PlayerBase batter, PlayerBase pitcher)
	{
		// Left-handed batters bat left and right-handed ones right; a switch hitter bats right
		// only against a left-handed pitcher. Any other handedness value falls into the default
		// and counts as right-handed.
		switch(batter.battingHandedness)
		{
		case PlayerHandedness.Left:
			return false;
		case PlayerHandedness.Right:
		default:
			return true;
		case PlayerHandedness.Switch:
			if(pitcher.throwingHandedness == PlayerHandedness.Left)
				return true;
			else
				return false;
		}
	}

	public static List<PlayerResult> AllPlayersOnRoster 
	{
		get
		{
			// Returns the roster's own list, so changes made to it change the session roster.
			return ApplicationSession.Instance.activeUser.roster.players;
		}
	}

	public static List<PlayerResult> AllBatters
	{
		get
		{
			// Builds a new list on each call, so changing it leaves the roster as it is.
			List<PlayerResult> batters = new List<PlayerResult>();

			foreach(PlayerResult player in ApplicationSession.Instance.activeUser.roster.players)
			{
				if(player.role == PlayerRole.Batter)
				{
					batters.Add(player);
				}
			}

			return batters;
		}
	}

	public static List<PlayerResult> AllPitchers
	{
		get
		{
			// Same as AllBatters, filtered on the pitcher role.
			List<PlayerResult> pitchers = new List<PlayerResult>();
			
			foreach(PlayerResult player in ApplicationSession.Instance.activeUser.roster.players)
			{
				if(player.role == PlayerRole.Pitcher)
				{
					pitchers.Add(player);
				}
			}
			
			return pitchers;
		}
	}

	public static List<PlayerResult> BenchPlayersList
	{
		get {
			// Same filter as AllReservePlayers, but copied into a list when called.
			List<PlayerResult> benchPlayers = new List<PlayerResult>();

			foreach(PlayerResult player in ApplicationSession.Instance.activeUser.roster.players) {
				if(ApplicationSession.Instance.activeUser.roster.battingLineup.Contains(player.id)) {
					continue;
				}
				benchPlayers.Add(player);
			}

			return benchPlayers;
		}
	}

	public static IEnumerable<PlayerResult> ReservePlayersOfType(PlayerRole role) {
		// Filters AllReservePlayers lazily; for example, ReservePlayersOfType(PlayerRole.Pitcher)
		// gives the same players in the same order as AllReliefPitchers.
		foreach(PlayerResult p in AllReservePlayers) {
			if(p.role == role) {
				yield return p;
			}
		}
	}

	public static List<PlayerResult> BenchHitters
	{
		get
		{
			List<PlayerResult> bench = new List<PlayerResult>();

			// A null bench yields an empty list; bench ids with no roster player are skipped
			// rather than thrown on, and the result keeps bench order.
			if (Roster.bench != null)
			{
				foreach (long playerId in Roster.bench)
				{
					// Copies the loop variable for the lambda, so each Find tests the current id.
					long id = playerId;
					PlayerResult player = Roster.players.Find(p => p.id == id);

					if(player != null)
					{
						bench.Add(player);
					}
				}
			}

			return bench;
		}
	}

	public static List<PlayerBase> BenchHittersBase
	{
		get
		{
			// Upcasts the bench players into a new list of PlayerBase.
			return BenchHitters.Cast<PlayerBase>().ToList();
		}
	}

	public static List<PlayerBase> StartingBatters
	{
		get
		{
			List<PlayerBase> startingPlayers = new List<PlayerBase>();

			// Keeps batting-lineup order and, unlike BenchHitters, throws on an id with no roster
			// player.
			foreach (long playerId in Roster.battingLineup)
			{
				long id = playerId;
				PlayerBase player = Roster.players.Find(pl => pl.id == id);

				if(player == null)
				{
					throw new MissingReferenceException("NO PLAYER WITH ID "+id);
				}

				startingPlayers.Add(player);
			}

			return startingPlayers;
		}
	}

	public static void SetNewStartingPitcher(PlayerResult oldStartingPitcher, PlayerResult newStartingPitcher) {
		EventLogic.LogPitcherSelected();
		var roster = ApplicationSession.Instance.activeUser.roster;
		// Replaces the old pitcher's id at its position in the batting lineup: inserting the new
		// id at index i pushes the old one to i+1, which is then removed. The old pitcher must be
		// in the lineup, since IndexOf gives -1 otherwise and Insert rejects a negative index.
		var indexOfOldPitcher = roster.battingLineup.IndexOf (oldStartingPitcher.id);
		roster.battingLineup.Insert (indexOfOldPitcher, newStartingPitcher.id);
		roster.battingLineup.RemoveAt (indexOfOldPitcher+1);
	}

	public static PlayerResult GetPlayerById(long id)
	{
		// Linear search of the roster; it throws with the id in the message instead of returning
		// null, so callers never get null back.
		PlayerResult player = ApplicationSession.Instance.activeUser.roster.players.Find(p => p.id == id);

        if(player == null)
        {
            throw new NullReferenceException(string.Format("Can't find player with id : {0}",id));
        }

		return player;
	}

	private static void RemovePlayerFromRoster(PlayerResult player)
	{
		// Clears the player from the roster list, the bench and the reliever lists of every slot
		// in AllPitcherSlots.
		ApplicationSession.Instance.activeUser.roster.players.Remove(player);
		ApplicationSession.Instance.activeUser.roster.bench.Remove(player.id);
		foreach (PitcherSlotResult slot in ApplicationSession.Instance.AllPitcherSlots)
			slot.relieverIds.Remove(player.id);
	}

	public static IEnumerable<PlayerResult> AllPlayersInStartingLineup {
		get {
			// Resolves each batting-lineup id in order; an unknown id throws through GetPlayerById
			// only when enumeration reaches it.
			foreach(long playerId in ApplicationSession.Instance.activeUser.roster.battingLineup) {
				yield return GetPlayerById(playerId);
			}
		}
	}

	/*
	 * Takes the two input parameters to determine a new temporary batting lineup. Does not modify the 
	 * existing lineup, only returns a new lineup.
	 * */
	public static List<long> GenerateTemporaryBattingLineup(long playerToReplace, long newPlayer)
	{
		// Copies the lineup so the session list is untouched. Insert then RemoveAt swaps one id in
		// place: replacing b with x in [a, b, c] gives [a, x, b, c], then [a, x, c]. If
		// playerToReplace is absent, the copy comes back unchanged.
		List<long> generatedLineup = new List<long>(ApplicationSession.Instance.activeUser.roster.battingLineup);
		int replaceIndex = generatedLineup.IndexOf(playerToReplace);

		if(replaceIndex > -1)
		{
			generatedLineup.Insert(replaceIndex,newPlayer);
			generatedLineup.RemoveAt(replaceIndex+1);
		}

		return generatedLineup;
	}

	/*
	 * Takes a player to replace, replaces them with the incoming fielder. Returns new fielders list.
	 * */
	public static List<long> GenerateTemporaryFieldingLineup(long newPlayer)
	{
		// Ignore the fielder being replaced since we only allow pinch hitters, not fielders, currently.
		List<long> generatedLineup = new List<long>(ApplicationSession.Instance.activeUser.roster.fieldingLineup);
		// Index 0 is overwritten, so the fielding lineup must hold at least one entry.
		generatedLineup[0] = newPlayer;
		return generatedLineup;
	}

	public static void UpdatePitcherSlots(List<PitcherSlotResult> slotResults) {
		foreach(var slot in slotResults) {
			UpdatePitcherSlot(slot);
		}
	}

	/// <param name="gameResult">Game result that must have a slot result</param>
	public static void UpdatePitcherSlot(StartGameResult gameResult)
	{
		// The slot result carried by the game result is applied like any other slot update.
		UpdatePitcherSlot(gameResult.pitcherSlotResult);
	}

	// Updates the slot and updates the lineups, typically for slot gaining
	public static void UpdatePitcherSlot(FillPitcherSlotResult slotResult)
	{
		UpdatePitcherSlot(slotResult.slot);
		// Replaces both lineup lists with the result's lists after the slot update.
		UpdateLineup(slotResult.battingLineup, slotResult.fieldingLineup);
	}

	public static void UpdateLineup(List<long> battingLineup, List<long> fieldingLineup)
	{
		// Assigns the given lists by reference, so later changes to them show up in the roster.
		ApplicationSession.Instance.activeUser.roster.battingLineup = battingLineup;
		ApplicationSession.Instance.activeUser.roster.fieldingLineup = fieldingLineup;
	}

	public static void UpdatePitcherSlot(PitcherSlotResult slotResult)
	{
		// Matches by slotId in pitcherSlots; a result for an unknown slot is ignored and the
		// notification is not refreshed.
		var pitcherSlot = ApplicationSession.Instance.pitcherSlots.Find (r => r.slotId == slotResult.slotId);
		
		if (pitcherSlot == null) {
			return;
		}
		var indexOfOldSlot = ApplicationSession.Instance.pitcherSlots.IndexOf(pitcherSlot);
		// Replaces the object at the same index so slot order is kept.
		ApplicationSession.Instance.pitcherSlots[indexOfOldSlot] = slotResult;
		NotificationLogic.UpdatePitcherRegenerationNotification ();
	}

	public static int StarterSlotCount {
		get {
			// Counts pitcherSlots, not AllPitcherSlots.
			return ApplicationSession.Instance.pitcherSlots.Count;
		}
	}
	public static int GetTeamPositionAttributesTotal(List<GamePlayer> players, bool batters) {
		int total = 0; 
		foreach(GamePlayer player in players) {
			// For each player, adds the three batting attributes when batters is true and the
			// three pitching ones otherwise; for example, two batters with 3+4+5 and 1+1+1 give
			// 15.
			total +=  batters ? player.battingLuck + player.battingPower + player.battingVision : player.pitchingMojo + player.pitchingSpeed + player.pitchingFocus;
		}
		return total;
    }

	public static int GetAttributeTotal(PlayerResult player, bool isBatter) {
        // Level-based sum used by TeamStats; the flag, not the player's role, picks batting or
        // pitching levels.
        return (isBatter ? player.bLuckLevel + player.bPowerLevel + player.bVisionLevel : player.pLuckLevel + player.pSpeedLevel + player.pFocusLevel);
	}

	public static int GetTeamPositionAttributesTotal(List<PlayerResult> players, bool batters) {
		int total = 0; 
		foreach(PlayerResult player in players) {
			total +=  batters ? player.bLuckLevel + player.bPowerLevel + player.bVisionLevel : player.pLuckLevel + player.pSpeedLevel + player.pFocusLevel;
		}
		return total;
    }
	
	public static void UpdatePlayer(PlayerResult playerResult)
	{
		RosterResult roster = ApplicationSession.Instance.activeUser.roster;
		// Replaces by id; a player not on the roster is ignored and no event fires.
		int index = roster.players.FindIndex(p => p.id == playerResult.id);

		if (index != -1) {
			roster.players[index] = playerResult;
			OnPlayerUpdate.Invoke (playerResult);
		}
	}

	public static void HandlePurchaseSlot (PurchasePitcherSlotResult result) {
		// Appends the purchased slot, updates the balance and merges the slot's starter into the
		// roster, adding it if new.
		ApplicationSession.Instance.pitcherSlots.Add (result.slot);
		UserLogic.BalanceUpdate (result.balance);
		UpdateRoster(new List<PlayerResult>{result.starter});
	}

	public static void HandleCombinePlayers(CombinePlayersRequest combinedRequest) {
		// Puts the combined player's new data at its current index, then removes each source
		// player; GetPlayerById throws if the combined player or any source id is not on the
		// roster.
		PlayerResult combinedPlayer = GetPlayerById(combinedRequest.response.result.player.id);
		int index = ApplicationSession.Instance.activeUser.roster.players.IndexOf(combinedPlayer);
		ApplicationSession.Instance.activeUser.roster.players[index] = combinedRequest.response.result.player;

		foreach (long id in combinedRequest.args.sourcePlayerIds) {
			PlayerResult playerResult = GetPlayerById(id);
			RosterLogic.RemovePlayerFromRoster(playerResult);
		}

		UserLogic.BalanceUpdate(combinedRequest.response.result.balance);
        ClubhouseLogic.UpdateClubhouseMember (combinedRequest.response.result.clubhouseMember);
	}

	public static void UpdateRoster(List<PlayerResult> playerResults)
	{
		RosterResult roster = ApplicationSession.Instance.activeUser.roster;

		foreach (PlayerResult res in playerResults)
		{
			// Existing players go through UpdatePlayer and raise OnPlayerUpdate; new ones are
			// appended without the event.
			PlayerResult player = roster.players.Find(p => p.id == res.id);

			if (player != null)
			{
				RosterLogic.UpdatePlayer (res);
			}
			else
			{
				roster.players.Add(res);
			}
		}
	}

	public static void UpdateRoster(List<PlayerStreakResult> playerStreaks) {
		RosterResult roster = ApplicationSession.Instance.activeUser.roster;
		foreach (var streak in playerStreaks) 
		{
			// Streaks for players not on the roster are dropped; known players are changed in
			// place with no OnPlayerUpdate.
			PlayerResult playerResult = roster.players.Find(p => p.id == streak.playerId);
			if (playerResult != null)
			{
				playerResult.UpdateStreak (streak.streakState, streak.streakExpiresOnDelta);
			}
		}
	}

	public static bool Attribute1Maxed(PlayerResult playerResult) {
		// The level cap is read from trainingRankLevelCaps, keyed by the rank's string form.
		int levelCap = ApplicationSession.Instance.trainingRankLevelCaps[playerResult.rank.ToString()];
		return Attribute1Maxed(playerResult, levelCap);
	}

	public static bool Attribute2Maxed(PlayerResult playerResult) {
		int levelCap = ApplicationSession.Instance.trainingRankLevelCaps[playerResult.rank.ToString()];
		return Attribute2Maxed(playerResult, levelCap);
	}

	public static bool Attribute3Maxed(PlayerResult playerResult) {
		int levelCap = ApplicationSession.Instance.trainingRankLevelCaps[playerResult.rank.ToString()];
		return Attribute3Maxed(playerResult, levelCap);
	}

	public static bool AllAttributesMaxed(PlayerResult playerResult) {
		int levelCap = ApplicationSession.Instance.trainingRankLevelCaps[playerResult.rank.ToString()];
		// Looks up the cap once and stops at the first attribute below it.
		return Attribute1Maxed(playerResult, levelCap) && Attribute2Maxed(playerResult, levelCap) && Attribute3Maxed(playerResult, levelCap);
	}

	public static bool HasClubhousePerk(BuffEffectType effectType) {
		// Matches on effect type alone, so any buff of that type counts whatever its buffType or
		// state.
		return Buffs.Find(bu=>bu.effectType==effectType)!=null;
	}

	public static List<BuffResult> AllClubhouseBuffs {
		get {
			// Returns a new list holding only the ClubhousePerk buffs.
			return ApplicationSession.Instance.activeUser.roster.buffs.FindAll(bu=>bu.buffType==BuffType.ClubhousePerk);
		}
	}
	public static List<BuffResult> AllClubhouseBatterBuffs {
		get {
			List<BuffEffectType> buffEffectTypes = new List<BuffEffectType> {
				BuffEffectType.ClubhousePerkBattingVision,
				BuffEffectType.ClubhousePerkBattingPower,
				BuffEffectType.ClubhousePerkBattingLuck
			};
			return BuffsForAllTypes(buffEffectTypes);
		}
	}

	public static List<BuffResult> AllClubhousePitcherBuffs {
		get {
			List<BuffEffectType> buffEffectTypes = new List<BuffEffectType> {
				BuffEffectType.ClubhousePerkPitchingSpeed,
				BuffEffectType.ClubhousePerkPitchingFocus,
				BuffEffectType.ClubhousePerkPitchingMojo
			};
			return BuffsForAllTypes(buffEffectTypes);
		}
	}

	public static List<BuffResult> BuffsForAllTypes(List<BuffEffectType> buffTypes) {
		List<BuffResult> foundBuffs = new List<BuffResult>();
		foreach (var buffType in buffTypes) {
			// Takes the first buff of each requested type, in request order, so the result holds
			// at most one buff per type and skips types with none.
			var buff = Buffs.Find(bu=>bu.effectType==buffType);
			if (buff != null) {
				foundBuffs.Add(buff);
			}
		}
		return foundBuffs;
	}

	public static float BuffAmount(BuffEffectType effectType) {
		var buff = GetBuff(effectType);
		// A missing buff yields 0, so callers can add the amount in every case.
		return buff != null ? (float)buff.amount : 0;
	}

	private static BuffResult GetBuff(BuffEffectType effectType) {
		return Buffs.Find(bu=>bu.effectType==effectType);
	}

	public static void TeamStats(List<long> lineup, UILabel label, bool isBatter) {
		// An empty lineup shows N/A; otherwise each id is resolved with GetPlayerById, which
		// throws on an unknown id.
		if (lineup.Count > 0) {
			int total = 0;
			foreach(long id in lineup) {
                total += GetAttributeTotal (RosterLogic.GetPlayerById (id), isBatter);
			}
			label.text = total.ToString();
		} else {
			label.text = "N/A";
		}
	}

	public static void TeamStats(LineupResult lineupResult, UILabel label, bool isBatter) {
		// A null result shows N/A, while a result with no players shows 0.
		if(lineupResult != null) {
			int total = 0;
			foreach(PlayerResult player in lineupResult.players) {
				total += GetAttributeTotal(player, isBatter);
			}
			label.text = total.ToString();
		} else {
			label.text = "N/A";
		}
	}

	/***** Field Players ******/
	public static PlayerResult Catcher {
		get {
			// Field positions are read by fixed index in fieldingLineup, Catcher at 1 through
			// RightField at 8; Find returns null when that id has no roster player.
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[1]);
		}
	}

	public static PlayerResult FirstBase {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[2]);
		}
	}

	public static PlayerResult SecondBase {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[3]);
		}
	}

	public static PlayerResult ThirdBase {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[4]);
		}
	}

	public static PlayerResult ShortStop {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[5]);
		}
	}

	public static PlayerResult LeftField {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[6]);
		}
	}

	public static PlayerResult CenterField {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[7]);
		}
	}

	public static PlayerResult RightField {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[8]);
		}
	}

	private static RosterResult Roster {
		get {
			return ApplicationSession.Instance.activeUser.roster;
		}
	}

	private static bool Attribute1Maxed(PlayerResult playerResult, int levelCap) {
		if (playerResult.role == PlayerRole.Batter) {
			// Attribute 1 is vision for batters and focus for any other role; a level equal to the
			// cap counts as maxed.
			return playerResult.bVisionLevel >= levelCap;
		} else {
			return playerResult.pFocusLevel >= levelCap;
		}
	}

	private static bool Attribute2Maxed(PlayerResult playerResult, int levelCap) {
		if (playerResult.role == PlayerRole.Batter) {
			// Attribute 2 is power for batters and speed for any other role.
			return playerResult.bPowerLevel >= levelCap;
		} else {
			return playerResult.pSpeedLevel >= levelCap;
		}
	}

	private static bool Attribute3Maxed(PlayerResult playerResult, int levelCap) {
		if (playerResult.role == PlayerRole.Batter) {
			// Attribute 3 is luck for either role.
			return playerResult.bLuckLevel >= levelCap;
		} else {
			return playerResult.pLuckLevel >= levelCap;
		}
	}

	public static void UpdateBuff(BuffResult buff) {
		// Matches by id; an existing buff is updated in place, so references held elsewhere see
		// the new values, and an unknown buff is appended.
		BuffResult existing = Roster.buffs.Find(b=>b.id==buff.id);
		if (existing != null) {
			SyncBuffs(existing, buff);
		} else {
			Roster.buffs.Add(buff);
		}
	}

	private static void SyncBuffs(BuffResult target, BuffResult source) {
		// Copies only state and amount; the existing buff keeps its other fields.
		target.state = source.state;
		target.amount = source.amount;
	}

	private static List<BuffResult> Buffs {
		get {
			return ApplicationSession.Instance.activeUser.roster.buffs;
		}
	}
}
