/*
 * Returns the game after rival plays are committed, along with its summary.
 */
using Newtonsoft.Json;

using Baseball.DAO.Results;
using Baseball.DAO.Game;

public class CommitRivalPlaysResult : BaseResult
{
    public Game game;
    public GameSummaryResult gameSummary;
}
