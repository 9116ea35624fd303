/*
 * Holds the setup for one upcoming game: the opponent, an optional league division and position,
 * suggested opponents, a friend for friendly games, and batting and pitching biases derived from
 * that friend. Computed properties classify the game as league, rematch, friendly or free by
 * checking these fields.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using Baseball.DAO.Game;
using Baseball.DAO;

public class GameData
{
    public OpponentResult opponent;
    public List<OpponentLogic.OpponentTeam> suggestedOpponents = new List<OpponentLogic.OpponentTeam>();
    public LeagueDivision division;
    public int position;
    /// <summary>
    /// -1 means no earlier game is linked, and IsRematch tests for exactly that value.
    /// </summary>
    public long gameHistoryId = -1;
    public GameType gameType;
    public bool IsQuickGame;
    public FriendResult friend;
    public LineupResult opponentLineup;
    public List<long> activeBatters;
    public float opponentThreshold = -0.2f;
    public float teamThreshold = 0.75f;
    public float battingBias;
    public float pitchingBias;
    
    // no-arg constructor for serialization support
    public GameData()
    {
    }
    
    /// <summary>
    /// A null division or position leaves that field at its default value.
    /// </summary>
    public GameData(OpponentResult opponent, LeagueDivision? division, int? position)
    {
        this.opponent = opponent;
        if(division.HasValue)
            this.division = division.Value;
        if(position.HasValue)
            this.position = position.Value;
    }

    public bool IsLeagueMemeber
    {
        get
        {
            return division != LeagueDivision.None;
        }
    }

    public bool IsRematch
    {
        get
        {
            return (gameHistoryId != -1);
        }
    }

    /// <summary>
    /// Opponents without a league position sort before ranked ones. When both lack one, the
    /// comparer treats them as equal, so their relative order is not stable.
    /// </summary>
    public void SortOpponentsByRank()
    {
        // Unranked opponents come first, then ranked ones in ascending position. For example,
        // positions null, 3, 1 sort to null, 1, 3.
        suggestedOpponents.Sort((a, b) =>
        {
            if (!a.team.leagueGroupPosition.HasValue) return b.team.leagueGroupPosition.HasValue ? -1 : 0;
            if (!b.team.leagueGroupPosition.HasValue) return 1;
            return a.team.leagueGroupPosition.Value.CompareTo(b.team.leagueGroupPosition.Value);
        });
    }

    /// <summary>
    /// friend must be non-null. Both biases are recomputed from the friend's abilities each time
    /// this is called.
    /// </summary>
    public void SetFriend(FriendResult friend)
    {
        this.friend = friend;
        this.battingBias = ScoutingLogic.BattingBias(friend.TotalBattingAbility);
        this.pitchingBias = ScoutingLogic.PitchingBias(friend.pitchingAbility);
    }

    public bool IsFriendlyGame
    {
        get
        {
            return this.gameType == GameType.Friendly;
        }
    }

    public bool IsFreeGame
    {
        get
        {
            // This reads through friend, so it requires SetFriend first, and the same holds for
            // FriendlyGameUserTeam.
            return this.friend.hasFreeFriendlyGame;
        }
    }

    public GameTeam FriendlyGameUserTeam
    {
        get
        {
            // Returns the home team if its teamId equals the active user's team id, and the away
            // team otherwise.
            return FriendlyGame.homeTeam.teamId == ApplicationSession.Instance.activeUser.team.id ? FriendlyGame.homeTeam : FriendlyGame.awayTeam;            
        }
    }

    FriendlyGameResult FriendlyGame
    {
        get
        {
            return this.friend.friendlyGame;
        }
    }


}
