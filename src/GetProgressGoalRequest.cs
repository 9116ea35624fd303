/*
 * Calls getProgressGoal with only session fields. The decoded ProgressGoalResult is kept in
 * response.
 */
using p31.webservice;

public class GetProgressGoalRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.ProgressGoalResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getProgressGoal"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
