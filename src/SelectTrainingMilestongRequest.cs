/// <summary>
/// Calls the selectMilestone server method for args.playerId with a PlayerAbilityId, a level and a
/// BuffEffectType; these args mirror SelectPlayerSkillRequest except for the enum-typed ability and
/// effect, and Decode fills response with a SelectMilestoneResult wrapper, null before that.
/// </summary>
public class SelectTrainingMilestongRequest : Request
{
	#region Response
	public SelectTrainingMilestongRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.SelectMilestoneResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public SelectTrainingMilestongRequest.Args args = new SelectTrainingMilestongRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public long playerId;
		public PlayerAbilityId abilityId;
		public int level;
		public BuffEffectType effectType;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("selectMilestone"); } }

	public override byte[] content { get { return Encode<SelectTrainingMilestongRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<SelectTrainingMilestongRequest.Response>(www, out response); }
}
