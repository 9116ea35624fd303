/*
 * Sends only the session fields to purchaseNewOpponents and decodes the reply into response, whose
 * result is a PurchaseNewOpponentsResult; state and error come from the shared Request.Decode.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchaseNewOpponentsRequest : Request {
    public class Args : SessionArgs { }

    public class Response : ResultResponse<PurchaseNewOpponentsResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchaseNewOpponents"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
