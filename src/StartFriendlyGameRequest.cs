/*
 * Calls startFriendlyGame with an opponent id and arcade batter ids. The reply is a
 * StartGameResult, the type shared with the other game-start calls.
 */
using System.Collections.Generic;
using p31.webservice;

public class StartFriendlyGameRequest : Request
{
    public class Args : SessionArgs
    {
        public long opponentId;
        /// <summary>
        /// Stays null until the caller assigns a list.
        /// </summary>
        public List<long> arcadeBatters;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.StartGameResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("startFriendlyGame"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
