/*
 * Returns the balance and the players received from a player pack.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class PurchasePlayerPackResult : BaseResult
    {
        public BalanceResult balance;
        public List<PlayerResult> players;

        public PurchasePlayerPackResult()
        { 
        }
    }
}
