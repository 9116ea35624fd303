using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    /// <summary>
    /// Holds a list of opponents together with newOpponentsPrice as an int.
    /// </summary>
    public class OpponentListResult : BaseResult
    {
		public List<OpponentResult> opponents;
		public int newOpponentsPrice;
    }
}
