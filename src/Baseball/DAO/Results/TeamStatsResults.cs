using System;
using Baseball.DAO.Results;
using TORRIFEN.Extensions;

namespace Baseball.DAO.Results
{
    /// <summary>
    /// Object containing the W-L, etc, for the given team
    /// </summary>
    public class TeamStatsResults : BaseResult
    {
        // Data Members ////////////////////////////////////////////////////////

        /// <summary>
        /// The team wins
        /// </summary>
        public int wins;

        /// <summary>
        /// The team losses
        /// </summary>
        public int losses;

        public int friendlyWins;

        public int friendlyLosses;

        /// <summary>
        /// The hit count
        /// </summary>
        public int hits;

        /// <summary>
        /// The home run count
        /// </summary>
        public int homeruns;

        /// <summary>
        /// The games played
        /// </summary>
        public int gamesPlayed;

        /// <summary>
        /// Gets the win percentage IF there are a possitive amount of games played
        /// Otherwise return 0
        /// </summary>
        public float WinPercentage
        {
            get
            {
                // Percentage is an extension from TORRIFEN.Extensions, and its handling of a zero
                // gamesPlayed is not visible here.
                return wins.Percentage(gamesPlayed);
            }

        }

        /// <summary>
        /// Total runs
        /// </summary>
        public int runs;

        /// <summary>
        /// Total earnings
        /// </summary>
        public int earnings;

        /// <summary>
        /// Length of the current run of results, read together with isWinStreak.
        /// </summary>
        public int streakValue;

        /// <summary>
        /// True if the last team won, or if the last team lost
        /// </summary>
        public bool isWinStreak;

        public short form;
    }
}
