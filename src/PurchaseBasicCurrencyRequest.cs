/*
 * Sends the sku with the session fields to the server method purchaseBasicCurrency and decodes the
 * reply into response, whose result is a BalanceResult; the shared Request.Decode sets state and
 * error.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchaseBasicCurrencyRequest : Request {
    public class Args : SessionArgs {
        public string sku;
    }

    public class Response : ResultResponse<BalanceResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchaseBasicCurrency"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
