/*
 * Wraps one call to the server method acceptFriendReferral. Encode turns args, including the
 * referral code, into the body, and Decode stores the parsed AcceptFriendReferralResult in
 * response.
 */
using p31.webservice;

public class AcceptFriendReferralRequest : Request
{
    public class Args : SessionArgs
    {
        public string code;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.AcceptFriendReferralResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("acceptFriendReferral"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
