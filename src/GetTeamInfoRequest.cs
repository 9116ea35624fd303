/*
 * Looks up one team through getTeamInfo using args.teamId. The decoded TeamInfoResult is stored in
 * response.
 */
using p31.webservice;

public class GetTeamInfoRequest : Request
{
    public class Args : SessionArgs
    {
        public long teamId;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.TeamInfoResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getTeamInfo"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
