/// <summary>
/// Calls the selectPlayerSkill server method for args.playerId, passing the ability, level and
/// effect type as plain ints, whereas SelectTrainingMilestongRequest passes the ability and effect
/// as enums; Decode assigns response as a SelectPlayerSkillResult wrapper.
/// </summary>
public class SelectPlayerSkillRequest : Request
{
	#region Response
	public SelectPlayerSkillRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.SelectPlayerSkillResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public SelectPlayerSkillRequest.Args args = new SelectPlayerSkillRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public long playerId;
		public int abilityId;
		public int level;
		public int effectType;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("selectPlayerSkill"); } }

	public override byte[] content { get { return Encode<SelectPlayerSkillRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<SelectPlayerSkillRequest.Response>(www, out response); }
}
