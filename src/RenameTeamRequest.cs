/*
 * Sends a new team name and location to renameTeam, along with the currencyType to pay with, then
 * decodes the reply into response, whose result is a BalanceResult.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class RenameTeamRequest : Request {
    public class Args : SessionArgs {
        public string name;
        public string location;
        public CurrencyType currencyType;
    }

    public class Response : ResultResponse<BalanceResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("renameTeam"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
