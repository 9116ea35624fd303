/*
 * Sends args.text to the feed of args.teamId through sendFriendFeedMessage. The reply decodes into
 * a FriendFeedResult, the same type that getFriendFeed returns.
 */
using p31.webservice;

public class SendFriendFeedMessageRequest : Request
{
    public class Args : SessionArgs
    {
        public long teamId;
        public string text;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.FriendFeedResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("sendFriendFeedMessage"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
