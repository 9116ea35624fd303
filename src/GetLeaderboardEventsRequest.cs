/*
 * Calls getLeaderboardEvents with only session fields. The decoded LeaderboardEventListResult is
 * stored in response.
 */
using p31.webservice;

public class GetLeaderboardEventsRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.LeaderboardEventListResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getLeaderboardEvents"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
