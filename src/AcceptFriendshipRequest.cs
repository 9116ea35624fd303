/*
 * Sends acceptFriendship for the team id in args. The encoded args form the body, and Decode
 * writes the FriendResult reply into response.
 */
using p31.webservice;

public class AcceptFriendshipRequest : Request
{
    public class Args : SessionArgs
    {
        public long teamId;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.FriendResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("acceptFriendship"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
