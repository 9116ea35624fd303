/*
 * Loads the feed for args.teamId via getFriendFeed. The reply decodes into a FriendFeedResult, the
 * same result type that sendFriendFeedMessage returns.
 */
using p31.webservice;

public class GetFriendFeedRequest : Request
{
    public class Args : SessionArgs
    {
        public long teamId;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.FriendFeedResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getFriendFeed"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
