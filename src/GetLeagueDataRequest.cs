/*
 * Calls getLeagueData with only session fields. The result type comes from the league namespace
 * rather than the shared results namespace.
 */
using p31.webservice;
using Baseball.DAO.League;

public class GetLeagueDataRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<LeagueDataResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getLeagueData"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
