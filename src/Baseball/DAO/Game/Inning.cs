using System;

namespace Baseball.DAO.Game
{
    /// <summary>
    /// Container for inning data.
    /// </summary>
    public class Inning
    {
        #region Attributes

        /// <summary>
        /// The current frame of the inning as identified by an enum.
        /// </summary>
        public InningFrame frame;

        /// <summary>
        /// The number of the inning, starting at 1.
        /// </summary>
        public Int32 number = 1;

        /// <summary>
        /// The total number of at bats recorded in this inning.
        /// </summary>
        public Int32 atBatCount;

        /// <summary>
        /// The number of outs recorded in this inning.
        /// </summary>
        public Int32 outCount;

        /// <summary>
        /// The object that has all the information for the runner on first base.
        /// </summary>
        public Runner onFirst;

        /// <summary>
        /// The object that has all the information for the runner on second base.
        /// </summary>
        public Runner onSecond;

        /// <summary>
        /// The object that has all the informatino  for the runner on third base.
        /// </summary>
        public Runner onThird;

        /// <summary>
        /// A reference back to the batter.
        /// </summary>
        public Batter batter;

        #endregion

        #region Constructors

        /// <summary>
        /// number starts at 1; counts start at 0 and runners and batter are null.
        /// </summary>
        public Inning()
        {
        }

        #endregion
    }
}
