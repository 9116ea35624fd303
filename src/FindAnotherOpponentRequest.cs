/*
 * Calls findAnotherOpponent with only the inherited SessionArgs data. The decoded
 * FindAnotherOpponentResult is kept in response once Decode has run.
 */
using p31.webservice;

public class FindAnotherOpponentRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.FindAnotherOpponentResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("findAnotherOpponent"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
