/// <summary>
/// Calls the resetPlayerSkillsUsingToken server method for args.playerId; arguments and reply type
/// match ResetPlayerSkillsUsingCurrencyRequest, so the two differ only in the method name, and
/// Decode fills response with a BalanceResult wrapper.
/// </summary>
public class ResetPlayerSkillsUsingTokenRequest : Request
{
	#region Response
	public ResetPlayerSkillsUsingTokenRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.BalanceResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public ResetPlayerSkillsUsingTokenRequest.Args args = new ResetPlayerSkillsUsingTokenRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public long playerId;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("resetPlayerSkillsUsingToken"); } }

	public override byte[] content { get { return Encode<ResetPlayerSkillsUsingTokenRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<ResetPlayerSkillsUsingTokenRequest.Response>(www, out response); }
}
