/*
 * Calls acknowledgeAcceptedFriendships with the listed friend team ids. The reply carries no
 * result data, so response is an EmptyResponse subtype filled by Decode.
 */
using System.Collections.Generic;
using p31.webservice;

public class AcknowledgeAcceptedFriendshipsRequest : Request
{
    public class Args : SessionArgs
    {
        public List<long> acceptedFriendTeamIds;
    }

    public class Response : EmptyResponse { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("acknowledgeAcceptedFriendships"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
