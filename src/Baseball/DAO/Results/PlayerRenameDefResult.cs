namespace Baseball.DAO.Results
{
    /// <summary>
    /// Adds nothing to VirtualGoodResult; it is a separate type for player rename definitions.
    /// </summary>
    public class PlayerRenameDefResult : VirtualGoodResult
    {
    }
}
