/*
 * Sends only the session fields to the server method getPlayerStreakStatus and decodes the reply
 * into response, whose result is a PlayerStreakListResult; the class name and the method name
 * differ.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class RefreshPlayerStreakRequest : Request {
    public class Args : SessionArgs { }

    public class Response : ResultResponse<PlayerStreakListResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("getPlayerStreakStatus"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
