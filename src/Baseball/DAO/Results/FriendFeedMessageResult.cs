/*
 * A feed message with nothing added to the shared base fields.
 */
namespace Baseball.DAO.Results
{
    public class FriendFeedMessageResult : BaseFeedMessageResult
    {
    }
}
