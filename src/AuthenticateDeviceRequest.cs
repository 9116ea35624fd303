/*
 * Client call for "authenticateDevice". Unlike the session-based requests, Args carries only the
 * did string, which content encodes, and Decode stores the AuthResult reply in response.
 */
using UnityEngine;
using Baseball.DAO.Results;
using Baseball;

public class AuthenticateDeviceRequest : Request
{
	public class Response : ResultResponse<AuthResult> {}
	public class Args
	{
		public string did;
	}
	
	public Response response;
	public Args args = new Args();
	
	public override string url
	{
		get { return GetMethodUrl("authenticateDevice"); }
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
