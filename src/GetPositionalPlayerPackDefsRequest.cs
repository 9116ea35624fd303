/*
 * Calls getPositionalPlayerPackDefs with only session fields. Decode fills response with a
 * PositionalPlayerPackDefsResult.
 */
using p31.webservice;

public class GetPositionalPlayerPackDefsRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.PositionalPlayerPackDefsResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getPositionalPlayerPackDefs"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
