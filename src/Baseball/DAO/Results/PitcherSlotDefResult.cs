namespace Baseball.DAO.Results
{
    /// <summary>
    /// A VirtualGoodResult that also carries a minimum team level.
    /// </summary>
    public class PitcherSlotDefResult : VirtualGoodResult
    {
        public int minTeamLevel;
    }
}
