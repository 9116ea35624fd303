/*
 * Holds an editable copy of the active user's roster lineups while players are swapped. The
 * constructor copies the batting, fielding and bench id lists, the replace methods edit only those
 * copies, and each edit sets hasChanged so callers can tell there is something to save. Position
 * getters and the static helpers map between fielding lineup indexes, where 0 is the pitcher and 8
 * is right field, and positions or short labels.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class LineupLogic
{
	public bool hasChanged = false;
	public List<long> battingLineup = new List<long>();
	public List<long> fieldingLineup = new List<long>();
	public List<long> bench = new List<long>();

	
	/// <summary>
	/// The roster itself stays unedited. Edits go to the copied lists.
	/// </summary>
	RosterResult Roster;

	public LineupLogic() {
		Roster = ApplicationSession.Instance.activeUser.roster;
		// These are new lists, so edits leave the roster's own lists untouched.
		battingLineup = new List<long>(Roster.battingLineup);
		fieldingLineup = new List<long>(Roster.fieldingLineup);
		bench = new List<long>(Roster.bench);
	}

	public PlayerResult Catcher {
		get {
			// Position getters read the roster's fielding lineup, not the edited copy, so they
			// show the saved lineup. Find returns null when no roster player has that id.
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[1]);
		}
	}

	public PlayerResult FirstBase {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[2]);
		}
	}

	public PlayerResult SecondBase {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[3]);
		}
	}

	public PlayerResult ThirdBase {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[4]);
		}
	}

	public PlayerResult ShortStop {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[5]);
		}
	}

	public PlayerResult LeftField {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[6]);
		}
	}

	public PlayerResult CenterField {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[7]);
		}
	}

	public PlayerResult RightField {
		get {
			return Roster.players.Find(p => p.id == Roster.fieldingLineup[8]);
		}
	}

	/// <summary>
	/// benchPosition is one-based. A position past the end of the bench appends instead: asking for
	/// 5 on a two-player bench adds a third entry.
	/// </summary>
	public void ReplacePlayerOnBench(int benchPosition, PlayerResult player) {
		if (bench.Count < benchPosition) {
			bench.Add(player.id);
		} else {
			bench[benchPosition - 1] = player.id;
		}
		hasChanged = true;
	}

	public void ReplacePlayerInLineups(PlayerPosition position, PlayerResult oldPlayer, PlayerResult newPlayer) {
		ReplacePlayerInBattingLineup(oldPlayer, newPlayer);
		ReplacePlayerInFieldingLineup(position, newPlayer);
		hasChanged = true;
	}

	private void ReplacePlayerInBattingLineup(PlayerResult oldPlayer, PlayerResult newPlayer) {
		var oldPlayerId = battingLineup.IndexOf(oldPlayer.id);
		// The old player must be in the batting lineup. Otherwise IndexOf gives -1 and the indexer
		// throws.
		battingLineup[oldPlayerId] = newPlayer.id;
	}

	private void ReplacePlayerInFieldingLineup(PlayerPosition position, PlayerResult newPlayer) {
		// The position's numeric value minus one is used as the fielding index.
		fieldingLineup[(int) position - 1] = newPlayer.id;
	}

	public static int GetIndexOfPlayerInLineup(PlayerBase player)
	{
		// Returns -1 when the player is not in the saved fielding lineup, which
		// LineupIndexToPosition turns into None.
		return ApplicationSession.Instance.activeUser.roster.fieldingLineup.IndexOf(player.id);
	}
	
	
	// Ensures we get the index (and in turn can verify the position and script count) for the fielding game team, 
	// and avoid computing this based on ApplicationSession Roster
	public static int GetIndexOfPlayerInLineup (PlayerBase player, GameData gameData) {
		// Looks the player up in the game's friendly-game user team instead of the session roster.
		var team = gameData.FriendlyGameUserTeam;
		var index = team.fieldingLineup.IndexOf(player.id);
		return index;			
	}

	public static PlayerPosition LineupIndexToPosition(long index) {
		var value = index;
		// Indexes outside 0 to 8, including -1 from a failed lookup, give None.
		if (value < 0 || value > 8)
			return PlayerPosition.None;
		switch ((int) value) {
		case 8: return PlayerPosition.RightField;
		case 7: return PlayerPosition.CenterField;
		case 6: return PlayerPosition.LeftField;
		case 5: return PlayerPosition.ShortStop;
		case 4: return PlayerPosition.ThirdBase;
		case 3: return PlayerPosition.SecondBase;
		case 2: return PlayerPosition.FirstBase;
		case 1: return PlayerPosition.Catcher;
		case 0: return PlayerPosition.Pitcher;
		default: return PlayerPosition.None;
		}
	}

	// Seed in the specialization for pitchers since we don't use Pitcher per se - we use starter or reliever
	public static string LineupIndexToPositionString(long index, PlayerSpecialization specialization = PlayerSpecialization.None) {
		var value = index;
		if (value < 0 || value > 8)
			return string.Empty;
		switch ((int) value) {
		case 8: return "RF";
		case 7: return "CF";
		case 6: return "LF";
		case 5: return "SS";
		case 4: return "3B";
		case 3: return "2B";
		case 2: return "1B";
		case 1: return "C";
		case 0: 
			// A pitcher with no starter or reliever specialization is shown as plain "P".
			if (specialization == PlayerSpecialization.Starter)
				return "SP";
			else if (specialization == PlayerSpecialization.Reliever)
				return "RP";
			else
				return "P";
		default: return string.Empty;
		}
	}
}
