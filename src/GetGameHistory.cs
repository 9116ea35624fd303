/*
 * Fetches getGameHistory with only session fields and stores the decoded GameHistoryResult in
 * response. Unlike the other requests, the class name lacks the Request suffix.
 */
using p31.webservice;

public class GetGameHistory : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.GameHistoryResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getGameHistory"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
