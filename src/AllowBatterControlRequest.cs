/*
 * Client call for the "allowBatterControl" server method. The session arguments plus a game id are
 * encoded as the body, and Decode stores the typed reply in response.
 */
using UnityEngine;
using Baseball.DAO.Results;
using Baseball;

public class AllowBatterControlRequest : Request
{
	public class Response : ResultResponse<AllowBatterControlResult> {}
	public class Args : SessionArgs
	{
		public string gameId;
	}
	
	public Response response;
	public Args args = new Args();
	
	public override string url
	{
		get { return GetMethodUrl("allowBatterControl"); }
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
