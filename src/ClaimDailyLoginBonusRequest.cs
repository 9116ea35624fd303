/*
 * Claims the daily login bonus along with the device's local time.
 */
using System;
using Baseball.DAO.Results;

public class ClaimDailyLoginBonusRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("claimDailyLoginBonus", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// Set once when the request is constructed, so a reused request resends the same time; the
        /// "o" format keeps the local UTC offset.
        /// </summary>
        public string localTime = DateTime.Now.ToString("o");
    }
    public class Response : ResultResponse<ClaimDailyLoginBonusResult> {}
}
