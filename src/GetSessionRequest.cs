/*
 * Calls getSession and stores the SessionResult in response. Unlike the other calls here, its Args
 * does not derive from SessionArgs, so it sends only did and uid.
 */
using p31.webservice;

public class GetSessionRequest : Request
{
    public class Args
    {
        public string did;
        public string uid;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.SessionResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getSession"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
