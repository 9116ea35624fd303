/*
 * Calls fillPitcherSlot with a slot id, a starter id and a list of reliever ids, all encoded
 * together. The FillPitcherSlotResult reply lands in response after Decode.
 */
using System.Collections.Generic;
using p31.webservice;

public class FillPitcherSlotRequest : Request
{
    public class Args : SessionArgs
    {
        public long slotId;
        public long starterId;
        /// <summary>
        /// Stays null until the caller assigns a list.
        /// </summary>
        public List<long> relieverIds;
    }

    public class Response : ResultResponse<Baseball.DAO.Results.FillPitcherSlotResult> { }

    public Response response;
    public Args args = new Args();

    public override string url { get { return GetMethodUrl("fillPitcherSlot"); } }
    public override byte[] content { get { return Encode(args); } }
    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }
}
