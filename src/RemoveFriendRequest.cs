/*
 * Calls removeFriend for args.teamId. The reply carries no result, so response derives from
 * EmptyResponse.
 */
using p31.webservice;

public class RemoveFriendRequest : Request
{
    public class Args : SessionArgs
    {
        public long teamId;
    }

    public class Response : EmptyResponse { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("removeFriend"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
