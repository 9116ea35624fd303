/*
 * Holds the signed-in user's ids, tutorial state, balance, team and roster, with roster lookups by
 * player id or role. UpdateBalance replaces the balance and notifies OnBalanceResultUpdated
 * subscribers.
 */
using System;
using Baseball.DAO.Results;
using System.Collections.Generic;

public class User
{
    /// <summary>
    /// Starting with an empty delegate lets UpdateBalance invoke it without a null check.
    /// </summary>
    public System.Action<BalanceResult> OnBalanceResultUpdated = delegate {  };

    public long userId;
    public string userGuid;
    public string email;
    public TutorialState tutorialState;
    public BalanceResult balance;
    public TeamResult team;
    public RosterResult roster;
    public UserResult userResult;

    public DateTime initialDataSetTime;

    public bool IsPlayerOnRoster(PlayerResult player)
    {
        int index = roster.players.FindIndex(p => p.id == player.id);
        return index >= 0;
    }

    /// <summary>
    /// Replaces the roster entry that has the same id; a player not on the roster is ignored.
    /// </summary>
    public void UpdatePlayer(PlayerResult player)
    {
        int index = roster.players.FindIndex(p => p.id == player.id);
        if (index >= 0)
        {
            roster.players[index] = player;
        }
    }

    public PlayerResult[] GetPlayersByRole(PlayerRole role)
    {
        List<PlayerResult> players = roster.players.FindAll(p => p.role == role);
        
        if (players == null)
            throw new NullReferenceException(string.Format("Can't find players with role: {0}", role.ToString()));

        return players.ToArray();
    }

    public void UpdateBalance(BalanceResult balance)
    {
        this.balance = balance;
        OnBalanceResultUpdated(this.balance);
    }
}
