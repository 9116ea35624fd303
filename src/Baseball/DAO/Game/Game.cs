using Baseball.DAO.Results;

namespace Baseball.DAO.Game
{
    /// <summary>
    /// The main data object relevant to a game.
    /// </summary>
    public class Game
    {
        #region Attributes

        /// <summary>
        /// Interactive play state, kept alongside the simulation state below.
        /// </summary>
        public InteractiveGameState interactiveState;

        /// <summary>
        /// The current state of the simulation, as indicated by an enum.
        /// </summary>
        public GameState state;

        /// <summary>
        /// The data object containing the current state of play in the inning.
        /// </summary>
        public Inning inning;

        /// <summary>
        /// The home team.
        /// </summary>
        public GameTeam homeTeam;

        /// <summary>
        /// The away team.
        /// </summary>
        public GameTeam awayTeam;

        #endregion

        #region Constructors

        /// <summary>
        /// All fields start null or at their defaults; callers fill in teams and inning.
        /// </summary>
        public Game()
        {
        }

        #endregion
	}
}
