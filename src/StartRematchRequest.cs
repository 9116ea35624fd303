/*
 * Calls startRematch keyed by a game history id instead of an opponent id, and passes arcade
 * batter ids. The StartGameResult reply is stored in response.
 */
using System.Collections.Generic;
using p31.webservice;

public class StartRematchRequest : Request
{
    public class Args : SessionArgs
    {
        public long gameHistoryId;
        public List<long> arcadeBatters;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.StartGameResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("startRematch"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
