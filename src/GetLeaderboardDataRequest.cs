/*
 * Calls getLeaderboardData with only session fields. The decoded LeaderboardDataResult is kept in
 * response.
 */
using p31.webservice;

public class GetLeaderboardDataRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.LeaderboardDataResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getLeaderboardData"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
