/*
 * Calls relieveFriendPitcher with a game id and a reliever id. The reply shares the
 * SubstitutePlayerResult type with both pinch-hit calls and is stored in response.
 */
using p31.webservice;

public class RelieveFriendPitcherRequest : Request
{
    public class Args : SessionArgs
    {
        public string gameId;
        public long relieverId;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.SubstitutePlayerResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("relieveFriendPitcher"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
