/// <summary>
/// Calls the claimVipBonus server method with only the inherited session arguments, since Args adds
/// no fields; Decode stores the reply in response as a ClaimVipBonusResult wrapper, and the field
/// stays null until then.
/// </summary>
public class ClaimVipBonusRequest : Request
{
	#region Response
	public ClaimVipBonusRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.ClaimVipBonusResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public ClaimVipBonusRequest.Args args = new ClaimVipBonusRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("claimVipBonus"); } }

	public override byte[] content { get { return Encode<ClaimVipBonusRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<ClaimVipBonusRequest.Response>(www, out response); }
}
