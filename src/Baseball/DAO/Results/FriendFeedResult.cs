/*
 * Wraps the list of messages in a friend feed.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class FriendFeedResult : BaseResult
    {
        public List<FriendFeedMessageResult> feedMessages;
    }
}
