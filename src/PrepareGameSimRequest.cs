/*
 * Calls prepareGameSim with a game id and the advanceFriendyHandoff flag, which is false unless
 * set. The PrepareGameSimResult reply is stored in response.
 */
using p31.webservice;

public class PrepareGameSimRequest : Request
{
    public class Args : SessionArgs
    {
        public string gameId;
        public bool advanceFriendyHandoff;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.PrepareGameSimResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("prepareGameSim"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
