/*
 * Returns the game and its summary after resolving a simulation.
 */
namespace Baseball.DAO.Results
{
    public class ResolveGameSimResult : BaseResult
    {
        public Game.Game game;
        public GameSummaryResult gameSummary;
    }
}
