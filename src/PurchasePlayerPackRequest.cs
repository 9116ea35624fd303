/// <summary>
/// Calls the purchasePlayerPack server method for the pack named by args.sku, a string the caller
/// sets before content is read; Decode fills response with a PurchasePlayerPackResult wrapper,
/// which stays null until then.
/// </summary>
public class PurchasePlayerPackRequest : Request
{
	#region Response
	public PurchasePlayerPackRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.PurchasePlayerPackResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public PurchasePlayerPackRequest.Args args = new PurchasePlayerPackRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public string sku;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("purchasePlayerPack"); } }

	public override byte[] content { get { return Encode<PurchasePlayerPackRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<PurchasePlayerPackRequest.Response>(www, out response); }
}
