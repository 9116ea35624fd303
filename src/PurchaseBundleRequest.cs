/*
 * Sends the sku to the server method purchaseBundle and reads a SettlePurchaseResult back from the
 * reply; the inherited Encode adds sid and iid before sending.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchaseBundleRequest : Request {
    public class Args : SessionArgs {
        public string sku;
    }

    public class Response : ResultResponse<SettlePurchaseResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchaseBundle"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
