/*
 * Calls purchaseEnergizePitcherUsingCurrency with the gameId and session fields, then decodes the
 * reply into response, whose result is an EnergizePitcherResult; outcome flags come from the
 * shared Request.Decode.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchaseEnergizePitcherUsingCurrencyRequest : Request {
    public class Args : SessionArgs {
        public string gameId;
    }

    public class Response : ResultResponse<EnergizePitcherResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchaseEnergizePitcherUsingCurrency"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
