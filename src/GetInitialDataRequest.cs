/*
 * Calls getInitialData, sending the client's local time along with the session fields. Decode
 * places the InitialDataResult reply in response.
 */
using Baseball.DAO.Results;
using p31.webservice;
using System;

public class GetInitialDataRequest : Request
{
    public class Args : SessionArgs
    {
        /// <summary>
        /// Set once, when the request object creates its Args, so reusing the object resends the
        /// same time. The "o" format is the round-trip form and carries the local UTC offset.
        /// </summary>
        public string localTime = DateTime.Now.ToString("o");
    }

    public class Response : ResultResponse<Baseball.DAO.Results.InitialDataResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("getInitialData"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
