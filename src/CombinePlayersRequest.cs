/*
 * Merges players by sending one target id and a list of source ids, then reads the outcome into
 * CombinePlayersResult.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;

public class CombinePlayersRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("combinePlayers", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public long targetPlayerId;
        /// <summary>
        /// Null until assigned, so callers must supply the list themselves.
        /// </summary>
        public List<long> sourcePlayerIds;
    }
    public class Response : ResultResponse<CombinePlayersResult> {}
}
