/*
 * Client call for "authenticateGameCenter". Args adds an identifier to the registration fields,
 * content encodes it, and Decode stores the AuthResult reply in response.
 */
using UnityEngine;
using Baseball.DAO.Results;
using Baseball;

public class AuthenticateGameCenterRequest : Request
{
	public class Response : ResultResponse<AuthResult> {}
	public class Args : RegistrationArgs
	{
		public string identifier;
	}
	
	public Response response;
	public Args args = new Args();
	
	public override string url
	{
		get { return GetMethodUrl("authenticateGameCenter"); }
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
