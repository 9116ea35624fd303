/*
 * Starts a rematch by sending gameHistoryId and the activeBatters ids to the server method
 * rematch, then decodes a StartGameResult; activeBatters stays null unless the caller assigns a
 * list.
 */
using Baseball.DAO.Results;
using System.Collections.Generic;
using UnityEngine;

public class RematchRequest : Request {
    public class Args : SessionArgs {
        public long gameHistoryId;
        public List<long> activeBatters;
    }

    public class Response : ResultResponse<StartGameResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("rematch"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
