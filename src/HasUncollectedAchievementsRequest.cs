using UnityEngine;
using Baseball.DAO.Results;
using Baseball;

/// <summary>
/// Client call for "hasUncollectedAchievements". Args adds nothing to the session fields, content
/// encodes them, and Decode stores the typed reply in response.
/// </summary>
public class HasUncollectedAchievementsRequest : Request
{
	public class Response : ResultResponse<HasUncollectedAchievementsResult> {}
	public class Args : SessionArgs
	{
	}
	
	public Response response;
	public Args args = new Args();
	
	public override string url
	{
		get { return GetMethodUrl("hasUncollectedAchievements"); }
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
