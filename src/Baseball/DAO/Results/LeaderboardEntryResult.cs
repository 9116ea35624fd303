namespace Baseball.DAO.Results
{
    /// <summary>
    /// Adds a position and a value to BaseTeamResult's team fields.
    /// </summary>
    public class LeaderboardEntryResult : BaseTeamResult
    {
        public int position;
        public int value;
    }
}
