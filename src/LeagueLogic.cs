/*
 * Converts combined league-division values into separate league and division values and display
 * strings, and answers checkpoint questions against the session's league settings. The naming
 * helpers build on the two mapping switches, so a new LeagueDivision value must be added to both.
 * Checkpoint methods compare a division's position in the settings' leagueCheckpoints list with
 * the position of the session member's own division.
 */
using System.Collections.Generic;
using Baseball.DAO.League;
using Baseball.DAO.Results;
using UnityEngine;

public static class LeagueLogic
{
	public static League LeagueDivisionToLeague(LeagueDivision leagueDivision)
	{
		switch (leagueDivision)
		{
		case LeagueDivision.AmateurIII:
		case LeagueDivision.AmateurII:
		case LeagueDivision.AmateurI:
			return League.Amateur;
		case LeagueDivision.MinorsIII:
		case LeagueDivision.MinorsII:
		case LeagueDivision.MinorsI:
			return League.Minors;
		case LeagueDivision.AIII:
		case LeagueDivision.AII:
		case LeagueDivision.AI:
			return League.A;
		case LeagueDivision.AAIII:
		case LeagueDivision.AAII:
		case LeagueDivision.AAI:
			return League.AA;
		case LeagueDivision.AAAIII:
		case LeagueDivision.AAAII:
		case LeagueDivision.AAAI:
			return League.AAA;
		case LeagueDivision.MajorsIII:
		case LeagueDivision.MajorsII:
		case LeagueDivision.MajorsI:
			return League.Majors;
		case LeagueDivision.AllStarIII:
		case LeagueDivision.AllStarII:
		case LeagueDivision.AllStarI:
			return League.AllStar;
		case LeagueDivision.HallOfFame:
			return League.HallOfFame;
		// Any value not listed falls back to Amateur.
		default:
			return League.Amateur;
		}
	}

	public static Division LeagueDivisionToDivision(LeagueDivision leagueDivision)
	{
		switch (leagueDivision)
		{
		case LeagueDivision.AmateurIII:
		case LeagueDivision.MinorsIII:
		case LeagueDivision.AIII:
		case LeagueDivision.AAIII:
		case LeagueDivision.AAAIII:
		case LeagueDivision.MajorsIII:
		case LeagueDivision.AllStarIII:
			return Division.DivIII;
		case LeagueDivision.AmateurII:
		case LeagueDivision.MinorsII:
		case LeagueDivision.AII:
		case LeagueDivision.AAII:
		case LeagueDivision.AAAII:
		case LeagueDivision.MajorsII:
		case LeagueDivision.AllStarII:
			return Division.DivII;
		case LeagueDivision.AmateurI:
		case LeagueDivision.MinorsI:
		case LeagueDivision.AI:
		case LeagueDivision.AAI:
		case LeagueDivision.AAAI:
		case LeagueDivision.MajorsI:
		case LeagueDivision.AllStarI:
			return Division.DivI;
		case LeagueDivision.HallOfFame:
			// HallOfFame has no division tier, so it gets None, as do unlisted values.
			return Division.None;
		default:
			return Division.None;
		}
	}
		
	public static void SetLeague(LeagueLogoEntry leagueEntry)
	{
		// Non-members get the logo object hidden rather than initialised.
		if (!ApplicationSession.Instance.IsLeagueMember)
		{
			leagueEntry.gameObject.SetActive(false);
			return;
		}
		
		// Uses the 128 size with the glow texture flag set.
		leagueEntry.Init(ApplicationSession.Instance.leagueMember.division, LeagueLogoSize.Size128, true);	
	}
	
	
	#region League Naming
	
	public static string LeagueName
	{
		get { 
			// Empty when the session has no league member.
			if (ApplicationSession.Instance.leagueMember == null)
				return string.Empty;
			return LeagueWithoutDivisionString(ApplicationSession.Instance.leagueMember.division);
		}
	}
	
	public static string LeagueWithoutDivisionString(LeagueDivision leagueDivision)
	{
		return LeagueWithoutDivisionString(LeagueDivisionToLeague(leagueDivision));
	}
	
	public static string LeagueWithoutDivisionString(League league)
	{
		switch (league)
		{
		case League.Amateur:
			return "AMATEUR";
		case League.Minors:
			return "MINORS";
		case League.A:
			return "SINGLE A";
		case League.AA:
			return "DOUBLE A";
		case League.AAA:
			return "TRIPLE A";
		case League.Majors:
			return "MAJORS";
		case League.AllStar:
			return "ALL STARS";
		case League.HallOfFame:
			return "HALL OF FAME";
		// Unlisted leagues yield an empty string.
		default:
			return string.Empty;
		}
	}
		
	
	// Division
	public static string LeagueDivisionString(LeagueDivision leagueDivision)
	{
		return LeagueDivisionString(LeagueDivisionToDivision(leagueDivision));
	}
	
	public static string LeagueDivisionString(Division division)
	{
		switch (division)
		{
		case Division.DivIII:
			return "III";
		case Division.DivII:
			return "II";
		case Division.DivI:
			return "I";
		default:
			return string.Empty;
		}
	}
	
	public static string LeaguePeriodString(LeagueGroupMember leagueMember)
	{
		var startDate = leagueMember.CreatedOn.Date;
		// The end date is the creation time plus the configured event length in hours, cut to its
		// date. Format "m" is the .NET month/day pattern, so the text reads like a month and day
		// for each end, joined by " to ".
		var endDate = leagueMember.CreatedOn.AddHours(ApplicationSession.Instance.settings.leagueEventDurationHours).Date;
		var startDateString = startDate.ToString("m");
		var endDateString = endDate.ToString("m");
		return startDateString + " to " + endDateString;
	}
		
	public static bool IsCheckpoint(LeagueDivision division)
	{
		// The enum is cast to int, so the checkpoint list holds the underlying numbers of
		// LeagueDivision values.
		return ApplicationSession.Instance.settings.leagueCheckpoints.Contains((int) division);
	}

	public static bool IsTooLowOfACheckpoint(LeagueDivision division) {
		var achievedCheckpointIndex = AchievedCheckpointIndex;
		var currentIndex = CurrentIndex(division);
		// True when the member's own division has reached a later checkpoint than the given
		// division.
		return achievedCheckpointIndex - currentIndex > 0;
	}

	public static int AchievedCheckpointIndex
	{
		get {
			// Reads Session.leagueMember directly, so a league member must exist before this is
			// called.
			var division = (int) Session.leagueMember.division;
			return GetIndexForValueInLeagueCheckpoints(division);
		}
	}
	
	public static int CurrentIndex(LeagueDivision leagueDivision) {
		return GetIndexForValueInLeagueCheckpoints((int) leagueDivision);
	} 
	
	/// <summary>
	/// Counts how many checkpoints are at or below the value, then subtracts one. With checkpoints
	/// [3, 9, 15], the value 10 passes 3 and 9 and gives 1. The value 1 passes none, gives -1, and
	/// the clamp turns that into 0. The clamp also keeps the result below Count.
	/// </summary>
	private static int GetIndexForValueInLeagueCheckpoints(int value)
	{
		var index = -1;
		for (var i = 0; i < LeagueCheckPoints.Count; i++)
		{
			var checkpoint = LeagueCheckPoints [i];
			if (value >= checkpoint)
				index ++;
		}
		index = Mathf.Clamp (index, 0, LeagueCheckPoints.Count - 1);
		return index;
	}
	
	private static List<int> LeagueCheckPoints {
		get {
			return Session.settings.leagueCheckpoints;
		}
	}
	
	private static ApplicationSession Session {
		get {
			return ApplicationSession.Instance;
		}
	}
	
	#endregion
}
