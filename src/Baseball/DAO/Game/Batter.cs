using System;

namespace Baseball.DAO.Game
{
    /// <summary>
    /// Acts as the container for a batter in baseball, stores the current count, etc.
    /// </summary>
    public class Batter
    {
        #region Attributes

        /// <summary>
        /// The database id of the batter.
        /// </summary>
        public Int64 playerId;

        /// <summary>
        /// The current number of balls on the batter.
        /// </summary>
        public Int32 ballCount;

        /// <summary>
        /// The current number of strikes on the batter.
        /// </summary>
        public Int32 strikeCount;

        /// <summary>
        /// The total number of pitches currently thrown to the batter.
        /// </summary>
        public Int32 pitchCount;

        #endregion

        #region Constructors

        /// <summary>
        /// All counts start at 0 and playerId at 0 until they are assigned.
        /// </summary>
        public Batter()
        {
        }

        #endregion
    }
}
