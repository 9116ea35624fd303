namespace Baseball.DAO.Results
{
    /// <summary>
    /// Adds nothing to VirtualGoodResult; it is a separate type for player packs.
    /// </summary>
    public class PlayerPackResult : VirtualGoodResult
    {
    }
}
