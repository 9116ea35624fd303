/// <summary>
/// Calls the settleApplePurchase server method with one string field, args.r, alongside the session
/// arguments; content encodes args when read, and Decode assigns response as a
/// SettleApplePurchaseResult wrapper, leaving it null until then.
/// </summary>
public class SettleApplePurchaseRequest : Request
{
	#region Response
	public SettleApplePurchaseRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.SettleApplePurchaseResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public SettleApplePurchaseRequest.Args args = new SettleApplePurchaseRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public string r;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("settleApplePurchase"); } }

	public override byte[] content { get { return Encode<SettleApplePurchaseRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<SettleApplePurchaseRequest.Response>(www, out response); }
}
