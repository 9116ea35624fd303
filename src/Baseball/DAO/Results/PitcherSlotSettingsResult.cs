namespace Baseball.DAO.Results
{
    /// <summary>
    /// Holds the energy cap and the regen period in minutes that PitcherSlotResult reads.
    /// </summary>
    public class PitcherSlotSettingsResult : BaseResult
    {
        public int regenPeriodMinutes;
        public int cap;
    }
}
