/*
 * Asks the server method checkHasUnreadFriendFeeds for a CheckHasUnreadFriendFeedsResult, which is
 * stored in response. Args adds nothing to the inherited SessionArgs fields.
 */
using p31.webservice;

public class CheckHasUnreadFriendFeedsRequest : Request
{
    public class Args : SessionArgs
    {
    }

    public class Response : ResultResponse<Baseball.DAO.Results.CheckHasUnreadFriendFeedsResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("checkHasUnreadFriendFeeds"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
