/*
 * Requests findOpponents with only session fields. Unlike findOpponent, the decoded reply is an
 * OpponentListResult, stored in response.
 */
using p31.webservice;

public class FindOpponentsRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.OpponentListResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("findOpponents"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
