/*
 * Calls startGame with the opponent id, arcade batter ids and the client's energy figures. The
 * reply decodes into a StartGameResult held in response.
 */
using System.Collections.Generic;
using p31.webservice;

public class StartGameRequest : Request
{
    public class Args : SessionArgs
    {
        public long opponentId;
        public List<long> arcadeBatters;
        /// <summary>
        /// These four energy and time values stay zero unless the caller sets each one before
        /// content is read.
        /// </summary>
        public int energyLastValue;
        public long energyRegenStartDelta;
        public long startTime;
        public int currentEnergy;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.StartGameResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("startGame"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
