/*
 * Works like the currency variant but calls purchaseBatterInterventionUsingToken; it sends gameId
 * with the session fields and decodes the reply into response, whose result is a
 * BatterInterventionResult.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchaseBatterInterventionUsingTokenRequest : Request {
    public class Args : SessionArgs {
        public string gameId;
    }

    public class Response : ResultResponse<BatterInterventionResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchaseBatterInterventionUsingToken"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
