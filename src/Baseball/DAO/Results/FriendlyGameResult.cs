/*
 * A friendly game between two teams, with summary and full game data for each side, the inning,
 * client state and end time.
 */
using System;

using Baseball.DAO.Game;

namespace Baseball.DAO.Results
{
    public class FriendlyGameResult : BaseResult
    {
        public string gameId;
        public FriendlyGameTeamInfo homeTeamInfo;
        public FriendlyGameTeamInfo awayTeamInfo;
        public GameTeam homeTeam;
        public GameTeam awayTeam;
        public int inning;
        public FriendlyGameClientState state;
        public DateTime endsOn;
    }
}
