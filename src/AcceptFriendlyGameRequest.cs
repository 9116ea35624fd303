/*
 * Calls acceptFriendlyGame with the game id and a list of arcade batter ids. The StartGameResult
 * reply is stored in response after Decode.
 */
using System.Collections.Generic;
using p31.webservice;

public class AcceptFriendlyGameRequest : Request
{
    public class Args : SessionArgs
    {
        public string gameId;
        /// <summary>
        /// Stays null until the caller assigns a list.
        /// </summary>
        public List<long> arcadeBatters;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.StartGameResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("acceptFriendlyGame"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
