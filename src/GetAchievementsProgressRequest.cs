using UnityEngine;
using Baseball.DAO.Results;
using Baseball;

/// <summary>
/// Client call for "getAchievementsProgress". Args adds nothing to the session fields, content
/// encodes them, and Decode stores the progress result in response.
/// </summary>
public class GetAchievementsProgressRequest : Request
{
	public class Response : ResultResponse<GetAchievementsProgressResult> {}
	public class Args : SessionArgs
	{
	}
	
	public Response response;
	public Args args = new Args();
	
	public override string url
	{
		get { return GetMethodUrl("getAchievementsProgress"); }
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
