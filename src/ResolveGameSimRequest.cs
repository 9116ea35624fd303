/*
 * Sends a gameId and numberOfPlays to resolveGameSim and decodes the reply into response, whose
 * result is a ResolveGameSimResult; numberOfPlays is 0 unless the caller sets it.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ResolveGameSimRequest : Request {
    public class Args : SessionArgs {
        public string gameId;
        public int numberOfPlays;
    }

    public class Response : ResultResponse<ResolveGameSimResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("resolveGameSim"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
