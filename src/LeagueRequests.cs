/*
 * Collects rewards from two competitions: a leaderboard event, keyed by participant id, and a
 * league position, keyed by an id. Each class fills its typed response when Decode runs.
 */
using Baseball.DAO.Results;

public class CollectLeaderboardRewardsRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("collectLeaderboardRewards", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// The key is a participant id rather than an event id, and it defaults to 0 when unset.
        /// </summary>
        public long participantId;
    }
    public class Response : ResultResponse<CollectLeaderboardEventRewardResult> {}
}

public class CollectLeaguePositionRewardsRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("collectLeaguePositionRewards", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// A plain long id that stays 0 unless set.
        /// </summary>
        public long id;
    }
    public class Response : ResultResponse<CollectLeaguePositionRewardsResult> {}
}
