/*
 * Sends a slotId and an sku to purchasePitcherEnergy and decodes the reply into response, whose
 * result is a PurchasePitcherEnergyResult; slotId is 0 unless the caller sets it before the
 * request runs.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchasePitcherEnergyRequest : Request {
    public class Args : SessionArgs {
        public long slotId;
        public string sku;
    }

    public class Response : ResultResponse<PurchasePitcherEnergyResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchasePitcherEnergy"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
