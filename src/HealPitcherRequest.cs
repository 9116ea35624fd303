/*
 * Calls healPitcher for the game named by args.gameId. Decode writes the HealPitcherResult reply
 * into response.
 */
using p31.webservice;

public class HealPitcherRequest : Request
{
    public class Args : SessionArgs
    {
        public string gameId;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.HealPitcherResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("healPitcher"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
