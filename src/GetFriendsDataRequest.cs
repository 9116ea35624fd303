/*
 * Calls getFriendsData with only session fields. Decode stores the FriendsDataResult reply in
 * response for the caller to read.
 */
using p31.webservice;

public class GetFriendsDataRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.FriendsDataResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getFriendsData"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
