/*
 * Marks quick game unlocks as a virtual good type with no extra fields.
 */
namespace Baseball.DAO.Results
{
    public class QuickGameUnlockResult : VirtualGoodResult
    {
        public QuickGameUnlockResult()
        {
        }
    }
}
