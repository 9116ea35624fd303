/*
 * Requests findOpponent with only the inherited SessionArgs fields. Decode reads the reply into
 * response as a single OpponentResult.
 */
using p31.webservice;

public class FindOpponentRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.OpponentResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("findOpponent"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
