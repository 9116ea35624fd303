/// <summary>
/// Calls the finishTraining server method with the session arguments plus args.trainerId; it has
/// the same argument shape as CollectTrainingRequest but decodes the reply into response as a
/// FinishTrainingResult wrapper.
/// </summary>
public class FinishTrainingRequest : Request
{
	#region Response
	public FinishTrainingRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.FinishTrainingResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public FinishTrainingRequest.Args args = new FinishTrainingRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public long trainerId;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("finishTraining"); } }

	public override byte[] content { get { return Encode<FinishTrainingRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<FinishTrainingRequest.Response>(www, out response); }
}
