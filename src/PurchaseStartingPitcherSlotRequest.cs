/*
 * Sends the sku to the server method purchasePitcherSlot, whose name differs from the class name,
 * and decodes the reply into response, whose result is a PurchasePitcherSlotResult.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchaseStartingPitcherSlotRequest : Request {
    public class Args : SessionArgs {
        public string sku;
    }

    public class Response : ResultResponse<PurchasePitcherSlotResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchasePitcherSlot"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
