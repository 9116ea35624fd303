/*
 * Reports the result of one arcade pitch: whether the at-bat ends, the count, the play summary,
 * the game and its summary.
 */
using Baseball.DAO.Game;

namespace Baseball.DAO.Results
{
    public class ResolveArcadePitchResult : BaseResult
    {
        public bool endsAtBat;
        public int strikes;
        public int balls;
        public PlaySummary playSummary;
        public Game.Game game;
        public GameSummaryResult gameSummary;

        /// <summary>
        /// Reads game.state, so game must be non-null when this is called.
        /// </summary>
        public bool IsGameOver
        {
            get { return game.state == GameState.Finished; }
        }
    }
}
