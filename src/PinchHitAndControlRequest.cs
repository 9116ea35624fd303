/*
 * Calls pinchHitAndControl with a game id, outgoing and incoming player ids and a currency type.
 * The reply decodes into a SubstitutePlayerResult held in response.
 */
using p31.webservice;

public class PinchHitAndControlRequest : Request
{
    public class Args : SessionArgs
    {
        public string gameId;
        public long outgoingPlayerId;
        public long incomingPlayerId;
        /// <summary>
        /// Has no initializer, so the enum's zero value is sent unless the caller sets another
        /// value.
        /// </summary>
        public CurrencyType currencyType;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.SubstitutePlayerResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("pinchHitAndControl"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
