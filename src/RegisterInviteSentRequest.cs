/*
 * Sends only the session fields to registerInviteSent and decodes the reply into response, whose
 * result is a RegisterInviteSentResult; state and error come from the shared Request.Decode.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class RegisterInviteSentRequest : Request {
    public class Args : SessionArgs { }

    public class Response : ResultResponse<RegisterInviteSentResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("registerInviteSent"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
