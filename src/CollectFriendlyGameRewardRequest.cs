/*
 * Calls collectFriendlyGameReward for the friend team id in args. Encode turns args into the body
 * on each read of content, and Decode puts the CollectFriendlyGameResult into response.
 */
using p31.webservice;

public class CollectFriendlyGameRewardRequest : Request
{
    public class Args : SessionArgs
    {
        public long friendTeamId;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.CollectFriendlyGameResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("collectFriendlyGameReward"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
