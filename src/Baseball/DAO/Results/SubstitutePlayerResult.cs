/*
 * Returns the game, the swapped player ids and the balance after a substitution.
 */
using Baseball.DAO.Game;

namespace Baseball.DAO.Results
{
    public class SubstitutePlayerResult : BaseResult
    {
        public Baseball.DAO.Game.Game game;
        public long outgoingPlayerId;
        public long incomingPlayerId;
        public BalanceResult balance;
    }
}
