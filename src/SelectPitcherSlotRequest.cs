/*
 * Sends a slotId to selectPitcherSlot, with an optional friendlyGameOpponentTeamId that stays null
 * unless set, then decodes a SelectPitcherSlotResult.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class SelectPitcherSlotRequest : Request {
    public class Args : SessionArgs {
        public long slotId;
        public long? friendlyGameOpponentTeamId;
    }

    public class Response : ResultResponse<SelectPitcherSlotResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("selectPitcherSlot"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
