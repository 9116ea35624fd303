/*
 * Fetches registration data from the stateless URL (baseUrl plus "s/getRegistrationData"); its
 * Args type is not a SessionArgs, so no session id or invocation id is added to the body.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class RegistrationDataRequest : Request {
    public class Args { }

    public class Response : ResultResponse<RegistrationDataResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("getRegistrationData", true); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
