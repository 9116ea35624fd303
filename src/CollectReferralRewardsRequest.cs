/*
 * Collects referral rewards with only the session fields as arguments, and reads the reply into
 * CollectReferralRewardsResult through the shared Decode path.
 */
using Baseball.DAO.Results;

public class CollectReferralRewardsRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("collectReferralRewards", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {}
    public class Response : ResultResponse<CollectReferralRewardsResult> {}
}
