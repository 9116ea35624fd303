/*
 * Searches clubhouses by name, optionally joinable only. url targets the findClubhouse method,
 * content encodes args when read so args must be set first, and Decode fills response with a
 * ClubhouseListResult.
 */
using Newtonsoft.Json;
using UnityEngine;

using Baseball.DAO.Results;

public class FindClubhouseRequest : Request
{
    public class Args : SessionArgs
    {
        public string name;
        public bool joinableOnly;
    }

    public class Response : ResultResponse<ClubhouseListResult> {}

    public FindClubhouseRequest() { }

    public override string url { get { return GetMethodUrl("findClubhouse", false); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(WWW www) { Decode(www, out response); }

    public Response response;
    public Args args = new Args();
}
