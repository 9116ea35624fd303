/*
 * Sends a gameId to the server method quickGameSim and decodes the reply into response, whose
 * result is the same ResolveGameSimResult type that ResolveGameSimRequest uses.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class QuickGameSimRequest : Request {
    public class Args : SessionArgs {
        public string gameId;
    }

    public class Response : ResultResponse<ResolveGameSimResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("quickGameSim"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
