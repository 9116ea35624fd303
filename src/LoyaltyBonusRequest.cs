/*
 * Sends the email in args to the server method grantLoyaltyBonus, whose name differs from the
 * class name. The GrantLoyaltyRewardResult reply is stored in response.
 */
using p31.webservice;

public class LoyaltyBonusRequest : Request
{
    public class Args : SessionArgs
    {
        public string email;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.GrantLoyaltyRewardResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("grantLoyaltyBonus"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
