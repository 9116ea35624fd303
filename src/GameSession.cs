/*
 * Keeps the client-side state of one game: the Game itself, summaries and team stats, friend
 * relievers with their refresh time, the plays still to show and those to commit, one-time
 * reminder flags and the chosen simulation speed.
 */
using Baseball.DAO;
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSession 
{
	public enum SimSpeeds
    {
        Slow = 1,
		Norm = 2,
		Fast = 3,
    }
	
	public String id;
	public Game game;
	
	public int numberOfFriends;
	
	public List<FriendResult> relieverFriends;
	public DateTime friendRelieversRefreshOn;
	
	public GameSummaryResult gameSummary;
	public TeamStatsResults awayTeamStats;
	public TeamStatsResults homeTeamStats;
	
	public List<PlaySummary> remainingPlays = new List<PlaySummary>();
	public List<PlaySummary> playsToCommit = new List<PlaySummary>();
	public bool remindedOfBatterAsPitcher;
	public bool remindedOfFadedPitcher;
	public bool remindedOfExhaustedPitcher;
	public int interactiveAtBatCount;
	public int lastInterventionInning = -1;
	
	public PlaySummary CurrentPlay
	{
		get
		{
			// The head of remainingPlays is the current play, and this returns null when the list
			// is empty.
			return remainingPlays.Count > 0 ? remainingPlays[0] : null;
		}
	}
	
	public SimSpeeds SimSpeed { get; private set; }	
	public bool HomeRunMeterActive { get; set; }
	
	public GameSession()
	{		
		// The constructor does not read the stored "user.simSpeed" preference and always starts at
		// Norm.
		SimSpeed = SimSpeeds.Norm;
	}
	
	/// <summary>
	/// The value is cast to SimSpeeds without a range check, so a number outside 1 to 3 is kept as
	/// an unnamed enum value. It is also saved to PlayerPrefs.
	/// </summary>
	public void SetSimSpeed(int value)
	{
		SimSpeed = (SimSpeeds)value;
		PlayerPrefs.SetInt("user.simSpeed", value);
	}
}
