/// <summary>
/// Calls the substitutePlayerUsingToken server method with args.gameId and the outgoing and
/// incoming player ids; its args and SubstitutePlayerResult reply match SubstitutePlayerRequest,
/// which calls substitutePlayerUsingCurrency instead, and response stays null until Decode runs.
/// </summary>
public class SubstitutePlayerUsingTokenRequest : Request
{
	#region Response
	public SubstitutePlayerUsingTokenRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.SubstitutePlayerResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public SubstitutePlayerUsingTokenRequest.Args args = new SubstitutePlayerUsingTokenRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public string gameId;
		public long outgoingPlayerId;
		public long incomingPlayerId;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("substitutePlayerUsingToken"); } }

	public override byte[] content { get { return Encode<SubstitutePlayerUsingTokenRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<SubstitutePlayerUsingTokenRequest.Response>(www, out response); }
}
