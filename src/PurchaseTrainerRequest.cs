/// <summary>
/// Calls the purchaseTrainer server method; Args adds nothing to the inherited session arguments,
/// so no trainer is named here, and Decode stores the reply in response as a PurchaseTrainerResult
/// wrapper.
/// </summary>
public class PurchaseTrainerRequest : Request
{
	#region Response
	public PurchaseTrainerRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.PurchaseTrainerResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public PurchaseTrainerRequest.Args args = new PurchaseTrainerRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("purchaseTrainer"); } }

	public override byte[] content { get { return Encode<PurchaseTrainerRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<PurchaseTrainerRequest.Response>(www, out response); }
}
