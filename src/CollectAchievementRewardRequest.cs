/*
 * Client call for "collectAchievementReward". The session arguments plus an achievement id are
 * encoded as the body, and Decode stores the typed reply in response.
 */
using UnityEngine;
using Baseball.DAO.Results;
using Baseball;

public class CollectAchievementRewardRequest : Request
{
	public class Response : ResultResponse<CollectAchievementRewardResult> {}
	public class Args : SessionArgs
	{
		public string achievementId;
	}
	
	public Response response;
	public Args args = new Args();
	
	public override string url
	{
		get { return GetMethodUrl("collectAchievementReward"); }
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
