/*
 * Fetches a campaign summary from the URL the campaign helper supplies, not from a GetMethodUrl
 * path. It encodes an empty Args, and response is a subtype of the result type itself.
 */
using p31.webservice;

public class PeanutLabsCampaignRequest : Request
{
    public class Args
    {
    }

    public class Response : PeanutLabsCampaignResult { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return PeanutLabsCampaignHelper.GetCampaignSummaryUrl; } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
