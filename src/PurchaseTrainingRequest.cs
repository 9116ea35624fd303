/// <summary>
/// Calls the purchaseTraining server method, naming in args the trainer id, the player id and the
/// trainingSku string to buy; content encodes these with the session arguments, and Decode assigns
/// response as a PurchaseTrainingResult wrapper.
/// </summary>
public class PurchaseTrainingRequest : Request
{
	#region Response
	public PurchaseTrainingRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.PurchaseTrainingResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public PurchaseTrainingRequest.Args args = new PurchaseTrainingRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public long trainerId;
		public long playerId;
		public string trainingSku;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("purchaseTraining"); } }

	public override byte[] content { get { return Encode<PurchaseTrainingRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<PurchaseTrainingRequest.Response>(www, out response); }
}
