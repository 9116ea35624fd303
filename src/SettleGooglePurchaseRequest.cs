/// <summary>
/// Calls the settleGooglePurchase server method with two strings, args.data and args.signature,
/// both set by the caller before content is read; content encodes them with the session arguments,
/// and Decode fills response with a SettleGooglePurchaseResult wrapper, null until then.
/// </summary>
public class SettleGooglePurchaseRequest : Request
{
	#region Response
	public SettleGooglePurchaseRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.SettleGooglePurchaseResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public SettleGooglePurchaseRequest.Args args = new SettleGooglePurchaseRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public string data;
		public string signature;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("settleGooglePurchase"); } }

	public override byte[] content { get { return Encode<SettleGooglePurchaseRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<SettleGooglePurchaseRequest.Response>(www, out response); }
}
