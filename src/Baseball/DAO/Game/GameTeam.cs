using System;
using System.Collections.Generic;
using Baseball.DAO.Results;

namespace Baseball.DAO.Game
{
    /// <summary>
    /// The data container for a team participating in a game.
    /// </summary>
    public class GameTeam : BaseTeamResult
    {
        #region Attributes

        /// <summary>
        /// The database identifier for this team.
        /// </summary>
        public Int64 id;

        /// <summary>
        /// The Division of the team
        /// </summary>
        public LeagueDivision? leagueDivision;
        /// <summary>
        /// The position of the team.
        /// </summary>
        public Int32? leaguePosition;

        /// <summary>
        /// The team roster
        /// </summary>
        public List<GamePlayer> players;

        /// <summary>
        /// A collection of player ids that comprise the batting lineup, in order.
        /// </summary>
        public List<Int64> battingLineup;

        /// <summary>
        /// The batters who were chosen to play arcade infield. Only used for arcade games.
        /// </summary>
        public List<Int64> arcadeBatters;

        /// <summary>
        /// A collection of player ids that comprise the fielding lineup.
        /// </summary>
        public List<Int64> fieldingLineup;

        /// <summary>
        /// A collection of player ids that comprise the bench.
        /// </summary>
        public List<Int64> bench;

        /// <summary>
        /// A collection of player ids that comprise the relievers.
        /// </summary>
        public List<Int64> relievers;

        /// <summary>
        /// The total at bat count for the team.
        /// </summary>
        public Int32 atBatCount;

        /// <summary>
        /// A collection of the number of runs scored in each inning.
        /// </summary>
        public List<Int32> inningRuns;

        /// <summary>
        /// The total number of hits this team has.
        /// </summary>
        public Int32 hitCount;

        /// <summary>
        /// The total number of errors this team has.
        /// </summary>
        public Int32 errorCount;

        /// <summary>
        /// The total number of homeruns hit by this team.
        /// </summary>
        public Int32 homerunCount;

        /// <summary>
        /// The depth at which the infield is playing.
        /// </summary>
        public InfieldDepth infieldDepth;

        /// <summary>
        /// Boolean value indicating whether or not the team is currently experiencing a team mojo advantage.
        /// </summary>
        public Boolean isBattingBoosted;

        /// <summary>
        /// Boolean value indicating whether or not the team is currently experiencing a team mojo advantage.
        /// </summary>
        public Boolean isPitchingBoosted;

        /// <summary>
        /// Indicates the change in mojo to this team for the game
        /// </summary>
        public Int32 ratingChange;

        /// <summary>
        /// Read back through PitcherStats.
        /// </summary>
        public Pitcher pitcher;

        /// <summary>
        /// A collection of players that comprise the friend reliever list.
        /// </summary>
        public List<GamePlayer> friendRelievers;

        #endregion

        #region Constructors

        public GameTeam()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Another name for id; both read and write the same field.
        /// </summary>
        public Int64 teamId
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Get the total number of runs scored.
        /// </summary>
        public Int32 TotalRuns
        {
            // Throws if inningRuns is null; an empty list gives 0.
            get
            {
                Int32 result = 0;
                foreach (Int32 run in inningRuns)
                {
                    result += run;
                }
                return result;
            }
        }

        public String FullTeamName
        {
            get
            {
                return string.Format("{0} {1}", location, name);
            }
        }

        /// <summary>
        /// Assumes a nine-man order: at-bat 10 gives position 1 whatever the lineup's length.
        /// </summary>
        public Int32 CurrentPlayerPosition {
            get { return atBatCount % 9; }
        }
        public GamePlayer CurrentBatter
        {
            get {
                // battingLineup needs at least nine entries or the index throws; returns null if
                // no roster player has that id.
                return players.Find(pl => pl.id == battingLineup[atBatCount % 9]);
            }
        }

        public GamePlayer CurrentPitcher
        {
            get
            {
                // Treats the first fielding lineup entry as the pitcher; an empty lineup throws.
                return players.Find(pl => pl.id == fieldingLineup[0]);
            }
        }

        public Pitcher PitcherStats
        {
            get
            {
                return pitcher;
            }
        }

        #endregion
    }
}
