/*
 * Sends a gameId to the server method resumeGame and decodes the reply into response, whose result
 * is the same StartGameResult type that RematchRequest uses.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ResumeGameRequest : Request {
    public class Args : SessionArgs {
        public string gameId;
    }

    public class Response : ResultResponse<StartGameResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("resumeGame"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
