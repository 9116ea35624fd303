/*
 * Wraps three account-binding server calls as Request subclasses that share one pattern. The
 * caller fills the public args object, and the base class builds the endpoint from the method name
 * through GetMethodUrl and the body through Encode(args). Decode hands the returned WWW to the
 * base Decode overload, which assigns the typed response field. Each Args extends SessionArgs, so
 * session fields travel alongside the call-specific ones.
 */
using Baseball.DAO.Results;

public class BindEmailRequest : Request {
    /// <summary>
    /// Stays null until Decode runs; because it is passed as an out parameter, a base Decode that
    /// returns normally always assigns it.
    /// </summary>
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("bindEmail", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public string email;
        public string pass;
    }
    public class Response : ResultResponse<GrantLoyaltyRewardResult> {}
}

public class BindGameCenterRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("bindGameCenter", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public string identifier;
    }
    public class Response : ResultResponse<UserResult> {}
}

public class BindPlayServicesRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("bindPlayGamesServices", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public string identifier;
    }
    public class Response : ResultResponse<UserResult> {}
}
