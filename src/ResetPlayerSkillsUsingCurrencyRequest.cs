/// <summary>
/// Calls the resetPlayerSkillsUsingCurrency server method for args.playerId; the reply is decoded
/// as a BalanceResult wrapper, the same type ResetPlayerSkillsUsingTokenRequest uses, and response
/// stays null until Decode runs.
/// </summary>
public class ResetPlayerSkillsUsingCurrencyRequest : Request
{
	#region Response
	public ResetPlayerSkillsUsingCurrencyRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.BalanceResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public ResetPlayerSkillsUsingCurrencyRequest.Args args = new ResetPlayerSkillsUsingCurrencyRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public long playerId;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("resetPlayerSkillsUsingCurrency"); } }

	public override byte[] content { get { return Encode<ResetPlayerSkillsUsingCurrencyRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<ResetPlayerSkillsUsingCurrencyRequest.Response>(www, out response); }
}
