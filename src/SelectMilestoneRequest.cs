/*
 * Sends a player's chosen ability, level and buff effect to the server method selectPlayerSkill,
 * whose name differs from the class name, then decodes the reply into response, whose result is a
 * SelectMilestoneResult.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class SelectMilestoneRequest : Request {
    public class Args : SessionArgs {
        public long playerId;
        public PlayerAbilityId abilityId;
        public int level;
        public BuffEffectType effectType;
    }

    public class Response : ResultResponse<SelectMilestoneResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("selectPlayerSkill"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
