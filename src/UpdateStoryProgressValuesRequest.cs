/*
 * Calls the updateStoryProgressValues server method with a dictionary of string keys to string
 * values, so several entries go in one call where UpdateStoryProgressRequest sends one key and
 * value; Decode assigns response as an EmptyResponse subtype.
 */
using System.Collections.Generic;

public class UpdateStoryProgressValuesRequest : Request
{
	#region Response
	public UpdateStoryProgressValuesRequest.Response response;

	#region Response Body

	public new class Response : EmptyResponse
	{}

	#endregion
	#endregion
	
	#region Arguments
	public UpdateStoryProgressValuesRequest.Args args = new UpdateStoryProgressValuesRequest.Args();

	#region Arguments Body

	public class Args : Request.SessionArgs
	{
		public Dictionary<string, string> values;
	}

	#endregion
	#endregion

	public override string url { get { return GetMethodUrl("updateStoryProgressValues"); } }

	public override byte[] content { get { return Encode<UpdateStoryProgressValuesRequest.Args>(args); } }

	public override void Decode(UnityEngine.WWW www) { Decode<UpdateStoryProgressValuesRequest.Response>(www, out response); }
}
