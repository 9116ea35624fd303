/*
 * Holds requests that rename a player, paid with either currency or a token, and that change the
 * team logo. The two rename classes send identical fields and both decode into BalanceResult,
 * differing only in the server method name. The logo request sends a logo sku.
 */
using Baseball.DAO.Results;

public class ChangePlayerNameUsingCurrencyRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("changePlayerNameUsingCurrency", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public long playerId;
        public string firstName;
        /// <summary>
        /// Both name parts are sent together, and each stays null unless assigned.
        /// </summary>
        public string lastName;
    }
    public class Response : ResultResponse<BalanceResult> {}
}

public class ChangePlayerNameUsingTokenReqeust : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("changePlayerNameUsingToken", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public long playerId;
        public string firstName;
        public string lastName;
    }
    public class Response : ResultResponse<BalanceResult> {}
}

public class ChangeTeamLogoRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("changeTeamLogo", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public string logoSku;
    }
    /// <summary>
    /// Derives from EmptyResponse directly rather than wrapping it in ResultResponse, so response
    /// is that empty type itself.
    /// </summary>
    public class Response : EmptyResponse {}
}
