/*
 * Client call for the "addDeviceToken" server method. The session arguments plus a device token
 * are encoded as the request body, and Decode stores the typed reply in response.
 */
using UnityEngine;
using Baseball.DAO.Results;
using Baseball;

public class AddDeviceTokenRequest : Request
{
	public class Response : ResultResponse<AllowBatterControlResult> {}
	public class Args : SessionArgs
	{
		public string deviceToken;
	}
	
	public Response response;
	public Args args = new Args();
	
	public override string url
	{
		get { return GetMethodUrl("addDeviceToken"); }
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
