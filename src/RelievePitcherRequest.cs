/*
 * Sends a gameId and the relieverId of the incoming pitcher to relievePitcher, then decodes the
 * reply into response, whose result is a SubstitutePlayerResult.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class RelievePitcherRequest : Request {
    public class Args : SessionArgs {
        public string gameId;
        public long relieverId;
    }

    public class Response : ResultResponse<SubstitutePlayerResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("relievePitcher"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
