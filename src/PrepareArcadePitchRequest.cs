/*
 * Calls prepareArcadePitch for args.gameId with a swing type that stays Normal unless the caller
 * changes it. Decode fills response with a PrepareArcadePitchResult.
 */
using p31.webservice;

public class PrepareArcadePitchRequest : Request
{
    public class Args : SessionArgs
    {
        public string gameId;
        public SwingType swingType = SwingType.Normal;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.PrepareArcadePitchResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("prepareArcadePitch"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
