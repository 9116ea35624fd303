/*
 * Calls pinchHit with a game id and the outgoing and incoming player ids. It matches the control
 * variant minus the currency type, and its reply also decodes into a SubstitutePlayerResult.
 */
using p31.webservice;

public class PinchHitRequest : Request
{
    public class Args : SessionArgs
    {
        public string gameId;
        public long outgoingPlayerId;
        public long incomingPlayerId;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.SubstitutePlayerResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("pinchHit"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
