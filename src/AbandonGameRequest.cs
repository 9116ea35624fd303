/*
 * Client call for the "abandonGame" server method. Args carries the session fields plus a game id,
 * content encodes them as the body, and Decode fills response with the typed result.
 */
using UnityEngine;
using Baseball.DAO.Results;
using Baseball;

public class AbandonGameRequest : Request
{
	public class Response : ResultResponse<AbandonGameResult> {}
	public class Args : SessionArgs
	{
		public string gameId;
	}
	
	public Response response;
	public Args args = new Args();
	
	public override string url
	{
		get { return GetMethodUrl("abandonGame"); }
	}
	
	public override byte[] content
	{
		get { return Encode(args); }
	}
	
	public override void Decode(WWW www)
	{
		this.Decode<Response>(www, out response);
	}
}
