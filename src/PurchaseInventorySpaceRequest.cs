/*
 * Sends only the session fields to the server method purchaseMaxInventorySizeIncrease and decodes
 * the reply into response, whose result is a BalanceResult; the class name and the method name
 * differ.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchaseInventorySpaceRequest : Request {
    public class Args : SessionArgs { }

    public class Response : ResultResponse<BalanceResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchaseMaxInventorySizeIncrease"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
