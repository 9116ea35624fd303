/*
 * Flags whether the friend feed holds unread messages.
 */
namespace Baseball.DAO.Results
{
    public class CheckHasUnreadFriendFeedsResult : BaseResult
    {
        public bool hasUnreadFriendFeeds;
    }
}
