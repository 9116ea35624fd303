/*
 * Calls sendFriendship for args.teamId. The reply decodes into a FriendResult, the type that
 * acceptFriendship also returns.
 */
using p31.webservice;

public class SendFriendshipRequest : Request
{
    public class Args : SessionArgs
    {
        public long teamId;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.FriendResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("sendFriendship"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
