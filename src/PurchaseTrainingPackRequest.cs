/// <summary>
/// Calls the purchaseTrainingPack server method with args.sku naming the pack, mirroring
/// PurchasePlayerPackRequest in shape; content encodes args whenever it is read, and Decode assigns
/// response, a PurchaseTrainingPackResult wrapper, from the reply.
/// </summary>
public class PurchaseTrainingPackRequest : Request
{
	#region Response
	public PurchaseTrainingPackRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.PurchaseTrainingPackResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public PurchaseTrainingPackRequest.Args args = new PurchaseTrainingPackRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public string sku;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("purchaseTrainingPack"); } }

	public override byte[] content { get { return Encode<PurchaseTrainingPackRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<PurchaseTrainingPackRequest.Response>(www, out response); }
}
