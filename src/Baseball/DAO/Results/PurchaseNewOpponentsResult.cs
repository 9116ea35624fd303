/*
 * Returns the new opponent list, newOpponentsPrice and the balance after buying new opponents.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class PurchaseNewOpponentsResult : BaseResult
    {
        public List<OpponentResult> opponents;
        public int newOpponentsPrice;
        public BalanceResult balance;

        public PurchaseNewOpponentsResult()
        { 
        }
    }
}
