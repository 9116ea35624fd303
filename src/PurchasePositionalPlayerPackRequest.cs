/*
 * Sends the sku to the server method purchasePositionalPlayerPack and decodes the reply into
 * response, whose result is a PurchasePositionalPlayerPackResult; the session fields are added by
 * the inherited Encode.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchasePositionalPlayerPackRequest : Request {
    public class Args : SessionArgs {
        public string sku;
    }

    public class Response : ResultResponse<PurchasePositionalPlayerPackResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchasePositionalPlayerPack"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
