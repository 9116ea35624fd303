/*
 * Groups the boost endpoints: activating a player or team boost, buying and activating in one
 * step, and buying batting or pitching team boosts with currency or a token. Every class has the
 * same shape. To send a request, set fields on args and read url and content, then pass the
 * finished WWW to Decode, after which response holds the parsed result. Four of the classes send
 * only the inherited SessionArgs fields and decode into the shared PurchaseTeamBoostResult.
 */
using Baseball.DAO.Results;

public class ActivatePlayerBoostRequest : Request {
    public Response response;
    /// <summary>
    /// Created together with the request so callers can set fields directly; the numeric ids
    /// default to 0 and gameId to null until assigned.
    /// </summary>
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("activatePlayerBoost", false); } }
    /// <summary>
    /// content is a getter, so each read encodes args again; changes made to args after one read
    /// show up in the next.
    /// </summary>
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public long playerId;
        public long boostId;
        public string gameId;
    }
    public class Response : ResultResponse<ActivatePlayerBoostResult> {}
}

public class ActivateTeamBoostRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("activateTeamBoost", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// Only the sku identifies the team boost here; unlike the player variants, no player or
        /// game id is sent.
        /// </summary>
        public string sku;
    }
    public class Response : ResultResponse<ActivateTeamBoostResult> {}
}

public class PurchaseAndActivatePlayerBoostRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("purchaseAndActivatePlayerBoost", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    /// <summary>
    /// Carries the same game and player context as ActivatePlayerBoostRequest, but takes a sku in
    /// place of boostId.
    /// </summary>
    public class Args : SessionArgs {
        public long playerId;
        public string gameId;
        public string sku;
    }
    public class Response : ResultResponse<PurchaseAndActivatePlayerBoostResult> {}
}

public class PurchaseAndActivateTeamBoostRequest : Request {
    public Response response;
    public Args args = new Args();

    /// <summary>
    /// Differs from ActivateTeamBoostRequest only in the method name and result type; both send
    /// just a sku.
    /// </summary>
    public override string url                       { get { return GetMethodUrl("purchaseAndActivateTeamBoost", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public string sku;
    }
    public class Response : ResultResponse<PurchaseAndActivateTeamBoostResult> {}
}

public class PurchasePlayerBattingBoostRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("purchasePlayerBattingBoost", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public string gameId;
        /// <summary>
        /// An unset currencyType encodes the enum's zero value, since enum fields default to 0.
        /// </summary>
        public CurrencyType currencyType;
    }
    public class Response : ResultResponse<PurchasePlayerBattingBoostResult> {}
}

public class PurchaseTeamBattingBoostUsingCurrencyRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("purchaseTeamBattingBoostUsingCurrency", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    /// <summary>
    /// Adds no fields, so only inherited session data is sent; the method name alone sets this call
    /// apart from the other three team-boost purchases.
    /// </summary>
    public class Args : SessionArgs {}
    /// <summary>
    /// Shares PurchaseTeamBoostResult with the other three team-boost purchase classes, so one
    /// handler can process all of their responses.
    /// </summary>
    public class Response : ResultResponse<PurchaseTeamBoostResult> {}
}

public class PurchaseTeamBattingBoostUsingTokenRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("purchaseTeamBattingBoostUsingToken", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {}
    public class Response : ResultResponse<PurchaseTeamBoostResult> {}
}

public class PurchaseTeamPitchingBoostUsingCurrencyRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("purchaseTeamPitchingBoostUsingCurrency", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {}
    public class Response : ResultResponse<PurchaseTeamBoostResult> {}
}

public class PurchaseTeamPitchingBoostUsingTokenRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("purchaseTeamPitchingBoostUsingToken", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {}
    public class Response : ResultResponse<PurchaseTeamBoostResult> {}
}
