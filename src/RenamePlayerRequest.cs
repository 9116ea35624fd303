/*
 * Sends a playerId with the new first and last names to renamePlayer and decodes the reply into
 * response, whose result is a BalanceResult; the name text is encoded to bytes as ASCII by
 * Request.Encode.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class RenamePlayerRequest : Request {
    public class Args : SessionArgs {
        public long playerId;
        public string firstName;
        public string lastName;
    }

    public class Response : ResultResponse<BalanceResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("renamePlayer"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
