/*
 * Maps the current user's clubhouse role to a fixed list of allowed actions and answers permission
 * checks against it. Each public property first requires
 * ApplicationSession.Instance.clubhouseMember to be non-null and returns false otherwise. It then
 * looks up the list for the member's role in the dictionary and tests whether the action is in it.
 * None and Member have empty lists, so only Officer and Owner are granted anything, and Owner
 * alone can promote.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;

public static class ClubhousePermissionsLogic
{
    /// <summary>
    /// The empty lists for None and Member let the lookups for these roles succeed and answer
    /// false.
    /// </summary>
    private static List<ClubhouseMemberAction> nonePermissions = new List<ClubhouseMemberAction>();
    private static List<ClubhouseMemberAction> memberPermissions = new List<ClubhouseMemberAction>();
    /// <summary>
    /// Officer gets every action except PromoteMember.
    /// </summary>
    private static List<ClubhouseMemberAction> officerPermissions = new List<ClubhouseMemberAction>() { ClubhouseMemberAction.AcceptOrDenyMember,
                                                                                                        ClubhouseMemberAction.RemoveMember,
                                                                                                        ClubhouseMemberAction.EditClubhouseMessage,
                                                                                                        ClubhouseMemberAction.EditClubhousePrivacy };
    private static List<ClubhouseMemberAction> ownerPermissions = new List<ClubhouseMemberAction>() { ClubhouseMemberAction.AcceptOrDenyMember,
                                                                                                      ClubhouseMemberAction.RemoveMember,
                                                                                                      ClubhouseMemberAction.PromoteMember,
                                                                                                      ClubhouseMemberAction.EditClubhouseMessage,
                                                                                                      ClubhouseMemberAction.EditClubhousePrivacy };
    
    /// <summary>
    /// Static field initializers run in textual order, so the four lists above are assigned before
    /// this dictionary reads them. Moving it above them would store null lists.
    /// </summary>
    private static Dictionary<ClubhouseMemberRole, List<ClubhouseMemberAction>> clubhouseMemberRolePermissions = new Dictionary<ClubhouseMemberRole, List<ClubhouseMemberAction>>(){
                                                                                                                            {ClubhouseMemberRole.None, nonePermissions},
                                                                                                                            {ClubhouseMemberRole.Member, memberPermissions},
                                                                                                                            {ClubhouseMemberRole.Officer, officerPermissions},
                                                                                                                            {ClubhouseMemberRole.Owner, ownerPermissions}};
    
    public enum ClubhouseMemberAction
    {
        AcceptOrDenyMember,
        PromoteMember,
        RemoveMember,
        EditClubhouseMessage,
        EditClubhousePrivacy
    };
    
    private static bool IsMemberAuthorized(ClubhouseMemberRole role, ClubhouseMemberAction action)
    {
        // The dictionary indexer throws KeyNotFoundException for a role that has no entry in the
        // map.
        List<ClubhouseMemberAction> actions = clubhouseMemberRolePermissions[role];
        
        return actions.Contains(action);
    }
    
    public static bool HasAdminPriviledge {
        get {
            if (IsClubhouseMember(ApplicationSession.Instance.clubhouseMember)) {
                // Admin privilege is tested through EditClubhouseMessage, so it holds for Officer
                // and Owner.
                return IsMemberAuthorized(ApplicationSession.Instance.clubhouseMember.role, ClubhouseMemberAction.EditClubhouseMessage);
            }
            
            return false;
        }
    }
    
    public static bool CanPromoteMember {
        get {
            if (!IsClubhouseMember(ApplicationSession.Instance.clubhouseMember)) {
                return false;
            }
            return IsMemberAuthorized(ApplicationSession.Instance.clubhouseMember.role, ClubhouseMemberAction.PromoteMember);
        }
    }
    
    public static bool CanRemoveMember {
        get {
            if (!IsClubhouseMember(ApplicationSession.Instance.clubhouseMember)) {
                return false;
            }
            return IsMemberAuthorized(ApplicationSession.Instance.clubhouseMember.role, ClubhouseMemberAction.RemoveMember);
        }
    }
    
    public static bool CanAcceptOrDenyMember {
        get {
            if (IsClubhouseMember(ApplicationSession.Instance.clubhouseMember)) {
                return IsMemberAuthorized(ApplicationSession.Instance.clubhouseMember.role, ClubhouseMemberAction.AcceptOrDenyMember);
            }
            
            return false;
        }
    }
    
    /// <summary>
    /// This is only a null test. The role is not inspected here, so a member whose role is None
    /// passes and is then denied by that role's empty list.
    /// </summary>
    private static bool IsClubhouseMember(ClubhouseMemberResult clubhouseMember)
    {
        if (clubhouseMember == null) {
            return false;
        }
        return true;
    }
}
