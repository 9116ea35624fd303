/*
 * Covers the clubhouse endpoints: searching, creating, joining and leaving, reading data, managing
 * members and roles, buying perks, chatting, editing text and access settings, and collecting
 * team-goal rewards. Each class pairs a server method name with an Args payload built on
 * SessionArgs and a typed Response filled by Decode. Several calls decode into
 * ClubhouseDataResult. Leaving and the description, message, role and access-type updates decode
 * into only a generic BaseResponse or EmptyResponse payload.
 */
using Baseball.DAO.Results;

public class AcceptClubhouseMemberRequest : Request {
    public Response response;
    /// <summary>
    /// Filled in by the caller before content is read, since content encodes whatever values args
    /// holds at that moment.
    /// </summary>
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("acceptClubhouseMember", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public long memberId;
    }
    /// <summary>
    /// Returns ClubhouseDataResult, the same type the remove, perk and chat calls return, so one
    /// handler can process all of them.
    /// </summary>
    public class Response : ResultResponse<ClubhouseDataResult> {}
}

public class ClubhouseJoinRequest : Request {
    public Response response;
    public Args args = new Args();

    /// <summary>
    /// Uses the same joinClubhouse method and the same long id argument as JoinClubhouseRequest,
    /// but decodes the reply as ClubhouseJoinResult instead of ClubhouseMemberResult.
    /// </summary>
    public override string url                       { get { return GetMethodUrl("joinClubhouse", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public long id;
    }
    public class Response : ResultResponse<ClubhouseJoinResult> {}
}

public class ClubhouseSearchRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("searchClubhouse", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public string name;
        /// <summary>
        /// The member bounds and openOnly are strings, not numbers or a bool, so the caller must
        /// supply them as text; any left unset stay null.
        /// </summary>
        public string minMembers;
        public string maxMembers;
        public string openOnly;
    }
    public class Response : ResultResponse<ClubhouseSearchResult> {}
}

public class CollectTeamGoalRequest : Request {
    public Response response;
    public Args args = new Args();

    /// <summary>
    /// Calls collectTeamGoalRewards with session fields only; no goal id is passed.
    /// </summary>
    public override string url                       { get { return GetMethodUrl("collectTeamGoalRewards", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {}
    public class Response : ResultResponse<CollectTeamGoalResult> {}
}

public class CreateClubhouseRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("createClubhouse", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public string name;
        /// <summary>
        /// Takes the ClubhouseAccessType enum, whereas UpdateClubhouseAccessTypeRequest sends a
        /// plain int; an unset value encodes the enum's zero value.
        /// </summary>
        public ClubhouseAccessType accessType;
    }
    public class Response : ResultResponse<CreateClubhouseResult> {}
}

public class GetClubhouseDataRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("getClubhouseData", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// Nullable, so it stays null unless a caller assigns an id; whether it is null or set is
        /// passed to Encode as it stands.
        /// </summary>
        public long? id;
    }
    public class Response : ResultResponse<ClubhouseDataResult> {}
}

public class JoinClubhouseRequest : Request {
    public Response response;
    public Args args = new Args();

    /// <summary>
    /// Has the same method name as ClubhouseJoinRequest; choose between the two by the result type
    /// the caller needs.
    /// </summary>
    public override string url                       { get { return GetMethodUrl("joinClubhouse", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public long id;
    }
    public class Response : ResultResponse<ClubhouseMemberResult> {}
}

public class LeaveClubhouseRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("leaveClubhouse", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// Sends the id of the clubhouse being left; the reply carries only BaseResponse content.
        /// </summary>
        public long id;
    }
    public class Response : ResultResponse<BaseResponse> {}
}

public class PurchaseClubhousePerkRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("purchaseClubhousePerk", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// The perk is identified by an ability id plus a level, and level defaults to 0 if not
        /// set.
        /// </summary>
        public PlayerAbilityId abilityId;
        public int level;
    }
    public class Response : ResultResponse<ClubhouseDataResult> {}
}

public class RemoveClubhouseMemberRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("removeClubhouseMember", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// Identifies the member by memberId, the same field AcceptClubhouseMemberRequest uses.
        /// </summary>
        public long memberId;
    }
    public class Response : ResultResponse<ClubhouseDataResult> {}
}

public class SendClubhouseChatMessageRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("sendClubhouseChatMessage", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// Sends no clubhouse id, only the text along with the inherited session fields.
        /// </summary>
        public string text;
    }
    public class Response : ResultResponse<ClubhouseDataResult> {}
}

public class UpdateClubhouseAccessTypeRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("updateClubhouseAccessType", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// A raw int rather than ClubhouseAccessType, so callers converting from the enum need an
        /// explicit cast.
        /// </summary>
        public int accessType;
    }
    /// <summary>
    /// Wraps EmptyResponse, so a successful reply carries no data beyond what ResultResponse itself
    /// holds.
    /// </summary>
    public class Response : ResultResponse<EmptyResponse> {}
}

public class UpdateClubhouseDescriptionRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("updateClubhouseDescription", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// The description goes out alone with the session fields and decodes to BaseResponse, like
        /// the message and role updates.
        /// </summary>
        public string description;
    }
    public class Response : ResultResponse<BaseResponse> {}
}

public class UpdateClubhouseMemberRoleRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("updateClubhouseMemberRole", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        public long memberId;
        /// <summary>
        /// The role is an int with no enum type, and defaults to 0 when not set.
        /// </summary>
        public int memberRole;
    }
    public class Response : ResultResponse<BaseResponse> {}
}

public class UpdateClubhouseMessageRequest : Request {
    public Response response;
    public Args args = new Args();

    public override string url                       { get { return GetMethodUrl("updateClubhouseMessage", false); } }
    public override byte[] content                   { get { return Encode(args); } }

    public override void Decode(UnityEngine.WWW www) { Decode(www, out response); }

    public class Args : SessionArgs {
        /// <summary>
        /// Unlike UpdateClubhouseDescriptionRequest, this sends its text in a field named message
        /// to updateClubhouseMessage.
        /// </summary>
        public string message;
    }
    public class Response : ResultResponse<BaseResponse> {}
}
