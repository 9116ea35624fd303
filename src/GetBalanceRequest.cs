/*
 * Fetches getBalance with no fields beyond SessionArgs. Decode writes the BalanceResult reply into
 * response for the caller to read.
 */
using p31.webservice;

public class GetBalanceRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.BalanceResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getBalance"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
