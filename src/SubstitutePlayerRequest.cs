/// <summary>
/// Calls the substitutePlayerUsingCurrency server method with the outgoing and incoming player ids
/// for the game named by args.gameId; args and result type match SubstitutePlayerUsingTokenRequest,
/// which differs only in the method it calls, and Decode fills response.
/// </summary>
public class SubstitutePlayerRequest : Request
{
	#region Response
	public SubstitutePlayerRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.SubstitutePlayerResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public SubstitutePlayerRequest.Args args = new SubstitutePlayerRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public string gameId;
		public long outgoingPlayerId;
		public long incomingPlayerId;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("substitutePlayerUsingCurrency"); } }

	public override byte[] content { get { return Encode<SubstitutePlayerRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<SubstitutePlayerRequest.Response>(www, out response); }
}
