// Api for authenticating and creating a new email login
using UnityEngine;
using Baseball.DAO.Results;
using Baseball;

public class AuthenticateEmailRequest : Request
{
	public class Response : ResultResponse<AuthResult> {}
	/// <summary>
	/// Adds email and pass to the inherited registration fields, and content encodes this whole
	/// object as the body of the "authenticateEmail" call.
	/// </summary>
	public class Args : RegistrationArgs
	{
		public string email;
		public string pass;
	}
	
	public Response response;
	public Args args = new Args();
	
	public override string url
	{
		get { return GetMethodUrl("authenticateEmail"); }
	}
	
	public override byte[] content
	{
		get { return Encode(args); }
	}
	
	/// <summary>
	/// Fills response with the AuthResult reply, so response stays null until this has run.
	/// </summary>
	public override void Decode(WWW www)
	{
		this.Decode<Response>(www, out response);
	}
}
