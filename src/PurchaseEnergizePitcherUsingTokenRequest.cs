/*
 * Works like the currency variant but calls purchaseEnergizePitcherUsingToken; it sends gameId
 * with the session fields and decodes an EnergizePitcherResult into response.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchaseEnergizePitcherUsingTokenRequest : Request {
    public class Args : SessionArgs {
        public string gameId;
    }

    public class Response : ResultResponse<EnergizePitcherResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchaseEnergizePitcherUsingToken"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
