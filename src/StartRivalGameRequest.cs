/*
 * Calls startRivalGame with an opponent id and a list named activeBatters rather than
 * arcadeBatters. The StartGameResult reply is stored in response.
 */
using System.Collections.Generic;
using p31.webservice;

public class StartRivalGameRequest : Request
{
    public class Args : SessionArgs
    {
        public long opponentId;
        public List<long> activeBatters;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.StartGameResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("startRivalGame"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
