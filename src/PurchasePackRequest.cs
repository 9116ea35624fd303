/*
 * Sends the sku to the server method purchasePack and decodes the reply into response, whose
 * result is a PurchaseBundleResult, not a pack-specific type.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchasePackRequest : Request {
    public class Args : SessionArgs {
        public string sku;
    }

    public class Response : ResultResponse<PurchaseBundleResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchasePack"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
