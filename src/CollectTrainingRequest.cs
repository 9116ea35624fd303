/// <summary>
/// Calls the collectTraining server method for the trainer whose id is set in args.trainerId;
/// content encodes args on each read, and Decode assigns response, a ResultResponse of
/// CollectTrainingResult, from the WWW reply.
/// </summary>
public class CollectTrainingRequest : Request
{
	#region Response
	public CollectTrainingRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.CollectTrainingResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public CollectTrainingRequest.Args args = new CollectTrainingRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public long trainerId;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("collectTraining"); } }

	public override byte[] content { get { return Encode<CollectTrainingRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<CollectTrainingRequest.Response>(www, out response); }
}
