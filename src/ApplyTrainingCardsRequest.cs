/*
 * Calls the applyTrainingCards server method for one player: args carry the player id and a list
 * of training card ids, content encodes them on each read, and Decode fills response with an
 * ApplyTrainingCardsResult wrapper.
 */
using System.Collections.Generic;

public class ApplyTrainingCardsRequest : Request
{
	#region Response
	public ApplyTrainingCardsRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.ApplyTrainingCardsResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public ApplyTrainingCardsRequest.Args args = new ApplyTrainingCardsRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public long playerId;
		/// <summary>
		/// Encoded as given; this class does no null, empty or duplicate checks.
		/// </summary>
		public List<long> trainingCardIds;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("applyTrainingCards"); } }

	public override byte[] content { get { return Encode<ApplyTrainingCardsRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<ApplyTrainingCardsRequest.Response>(www, out response); }
}
