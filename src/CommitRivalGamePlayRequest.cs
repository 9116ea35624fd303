/*
 * Commits a count of rival-game plays for one game to the commitRivalGamePlays method.
 */
using Baseball.DAO.Results;

public class CommitRivalGamePlayRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("commitRivalGamePlays", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public string gameId;
        /// <summary>
        /// An int count that stays 0 unless the caller sets it.
        /// </summary>
        public int numberOfPlays;
    }
    public class Response : ResultResponse<CommitRivalPlaysResult> {}
}
