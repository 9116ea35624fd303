/// <summary>
/// Calls the setInfieldDepth server method for the game identified by the string args.gameId,
/// sending args.depth as an int with no range check in this class; Decode assigns response as a
/// SetInfieldDepthResult wrapper.
/// </summary>
public class SetInfieldDepthRequest : Request
{
	#region Response
	public SetInfieldDepthRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.SetInfieldDepthResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public SetInfieldDepthRequest.Args args = new SetInfieldDepthRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public string gameId;
		public int depth;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("setInfieldDepth"); } }

	public override byte[] content { get { return Encode<SetInfieldDepthRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<SetInfieldDepthRequest.Response>(www, out response); }
}
