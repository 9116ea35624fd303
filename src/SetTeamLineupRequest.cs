/*
 * Calls the setTeamLineup server method with three lists of player ids, for batting order,
 * fielding and bench, none checked for null here; content encodes args on each read and Decode
 * assigns response as a SetTeamLineupResult wrapper.
 */
using System.Collections.Generic;

public class SetTeamLineupRequest : Request
{
	#region Response
	public SetTeamLineupRequest.Response response;

	#region Response Body

	public new class Response : ResultResponse<Baseball.DAO.Results.SetTeamLineupResult>
	{}

	#endregion
	#endregion
	
	#region Arguments
	public SetTeamLineupRequest.Args args = new SetTeamLineupRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public List<long> battingLineup;
		public List<long> fieldingLineup;
		public List<long> bench;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("setTeamLineup"); } }

	public override byte[] content { get { return Encode<SetTeamLineupRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<SetTeamLineupRequest.Response>(www, out response); }
}
