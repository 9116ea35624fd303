/// <summary>
/// Calls the updateStoryProgress server method with a single string key and string value in args;
/// the reply is decoded into response, an EmptyResponse subtype as in SetTutorialStateRequest, null
/// until Decode runs.
/// </summary>
public class UpdateStoryProgressRequest : Request
{
	#region Response
	public UpdateStoryProgressRequest.Response response;

	#region Response Body

	public new class Response : EmptyResponse
	{}

	#endregion
	#endregion
	
	#region Arguments
	public UpdateStoryProgressRequest.Args args = new UpdateStoryProgressRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public string key;
		public string value;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("updateStoryProgress"); } }

	public override byte[] content { get { return Encode<UpdateStoryProgressRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<UpdateStoryProgressRequest.Response>(www, out response); }
}
