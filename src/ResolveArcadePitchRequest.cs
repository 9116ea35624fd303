/*
 * Sends one pitch outcome for an arcade game to resolveArcadePitch, along with the steal attempts,
 * the home run meter flag and the swing type, then decodes a ResolveArcadePitchResult.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ResolveArcadePitchRequest : Request {
    public class Args : SessionArgs {
        public string gameId;
        public string pitchOutcomeId;
        public bool attemptSteal2b;
        public bool attemptSteal3b;
        public bool useHomerunMeter;
        /// <summary>
        /// Defaults to Normal, so callers that never set a swing still send a defined value.
        /// </summary>
        public SwingType swingType = SwingType.Normal;
    }

    public class Response : ResultResponse<ResolveArcadePitchResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("resolveArcadePitch"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}
