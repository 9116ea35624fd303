/// <summary>
/// Calls the setTutorialState server method with a TutorialState in args.state; the reply is
/// decoded into response, typed as an EmptyResponse subtype rather than a ResultResponse, and the
/// field is null until Decode runs.
/// </summary>
public class SetTutorialStateRequest : Request
{
	#region Response
	public SetTutorialStateRequest.Response response;

	#region Response Body

	public new class Response : EmptyResponse
	{}

	#endregion
	#endregion
	
	#region Arguments
	public SetTutorialStateRequest.Args args = new SetTutorialStateRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public TutorialState state;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("setTutorialState"); } }

	public override byte[] content { get { return Encode<SetTutorialStateRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<SetTutorialStateRequest.Response>(www, out response); }
}
