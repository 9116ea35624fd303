namespace Baseball.DAO.Results
{
    /// <summary>
    /// Adds nothing to VirtualGoodResult; it is a separate type for pitcher energy definitions.
    /// </summary>
    public class PitcherEnergyDefResult : VirtualGoodResult
    {
    }
}
