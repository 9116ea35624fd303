/*
 * Asks the server method purchaseBatterInterventionUsingCurrency to buy a batter intervention for
 * the game in gameId; the reply is decoded into a BatterInterventionResult through the shared
 * Request.Decode.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PurchaseBatterInterventionUsingCurrencyRequest : Request {
    public class Args : SessionArgs {
        public string gameId;
    }

    public class Response : ResultResponse<BatterInterventionResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("purchaseBatterInterventionUsingCurrency"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
