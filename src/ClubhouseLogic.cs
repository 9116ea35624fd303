/*
 * Answers clubhouse questions for the signed-in team and keeps its clubhouse state in step with
 * server results. The team's own membership record lives on the shared ApplicationSession and is
 * read and written through the private ClubhouseMember property; a null record means the team is
 * not in a clubhouse. Story progress holds a second copy of the clubhouse id and role, written on
 * create, join, leave and promotion. The notice properties compare that stored copy with the live
 * record to detect role changes or removal made elsewhere. The remaining members build display
 * strings and confirmation dialogs, and record which first-time explanations have been shown.
 */
using System;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public static class ClubhouseLogic
{
	/// <summary>
	/// Starts as an empty delegate, so it can be invoked without a null check and listeners add
	/// themselves with +=. StillRequiresAction invokes it on every call.
	/// </summary>
	public static Action OnClubhouseAction = delegate() { return; };
	
	public static bool IsClubhouseMember
	{
		get { return ClubhouseMember != null; }
	}

	/// <summary>
	/// Meant for members only. Owners always get false. For other members it dereferences the live
	/// clubhouse id, so callers should first check IsClubhouseMember, as WasAcceptedWhileInGame
	/// does. It returns true when the stored clubhouse-id progress has not reached the live id.
	/// </summary>
	public static bool HasJoinedNewClubhouse
	{
		get
		{
			if(IsClubhouseOwner)
			{
				return false;
			}

			return !StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.clubhouseId, ClubhouseMember.clubhouseId.Value);
		}
	}
	
	/// <summary>
	/// Compares the team level with the unlock level from settings using &gt;=. For example, level
	/// 10 with an unlock level of 10 is unlocked.
	/// </summary>
	public static bool IsClubhouseUnlocked
	{
		get { return ApplicationSession.Instance.activeUser.team.level >= ApplicationSession.Instance.settings.clubhouseUnlockLevel; }
	}

	public static bool IsOwnClubhouse(long clubhouseId)
	{
		if(!IsClubhouseMember)
		{
			return false;
		}

		// The live id is a nullable long, so the lifted comparison gives false when that id is
		// null.
		return clubhouseId == ClubhouseMember.clubhouseId;
	}
	
	public static bool IsClubhouseOwner
	{
		get 
		{
			if(!IsClubhouseMember) 
			{
				return false;
			}
			return ClubhouseMember.role == ClubhouseMemberRole.Owner; 
		}
	}

	/// <summary>
	/// Needs a live membership, because it reads the clubhouse id of ClubhouseMember without a null
	/// check. The comparison is between the id's string form and the actor text.
	/// </summary>
	public static bool MatchesOwnClubhouseId(string actor)
	{
		return ClubhouseMember.clubhouseId.ToString() == actor;
	}

	/// <summary>
	/// A null result, or a result whose member list lacks the active team, leaves the current
	/// record unchanged rather than clearing it.
	/// </summary>
	public static void HandleClubhouseInfo(ClubhouseDataResult clubhouseData)
	{
		if(clubhouseData == null)
		{
			return;
		}

		ClubhouseMemberResult me = clubhouseData.members.Find(member => member.teamId == ApplicationSession.Instance.activeUser.team.id);

		if(me == null)
		{
			return;
		}

		UpdateClubhouseMember(me);
	}

	/// <summary>
	/// The session record is set here and set again inside HandleClubhouseJoin, which also stores
	/// the clubhouse id and role in story progress. Unlike HandleClubhouseInfo, a null result is
	/// not guarded.
	/// </summary>
	public static void HandleAcceptedToClubhouse(ClubhouseDataResult clubhouseData)
	{
		ClubhouseMemberResult me = clubhouseData.members.Find(member => member.teamId == ApplicationSession.Instance.activeUser.team.id);

		if(me == null)
		{
			return;
		}

		UpdateClubhouseMember(me);
		HandleClubhouseJoin(clubhouseData.clubhouse.id, me);
	}

	/// <summary>
	/// Does the same lookup as HandleClubhouseInfo, but without the null check on the result.
	/// </summary>
	private static void UpdateClubhouseMemberData(ClubhouseDataResult clubhouseData)
	{
		ClubhouseMemberResult me = clubhouseData.members.Find(member => member.teamId == ApplicationSession.Instance.activeUser.team.id);
		
		if(me == null)
		{
			return;
		}
		
		UpdateClubhouseMember(me);
	}

	/// <summary>
	/// Returns false for a team that is not in a clubhouse, even when the team id matches the
	/// active user's.
	/// </summary>
	public static bool IsOwnTeam(long teamId)
	{
		if(ClubhouseMember == null)
		{
			return false;
		}
		
		return teamId == ApplicationSession.Instance.activeUser.team.id;
	}

	/// <summary>
	/// True when the active team is absent from the returned member list. An empty list therefore
	/// counts as removed.
	/// </summary>
	public static bool WasRemovedFromClubhouse(ClubhouseDataResult clubhouseData)
	{
		return clubhouseData.members.Find(member => member.teamId == ApplicationSession.Instance.activeUser.team.id) == null;
	}

	/// <summary>
	/// Uses &gt;=, so a clubhouse with exactly the configured maximum, for example 30 of 30,
	/// already counts as full.
	/// </summary>
	public static bool IsAtMaximumMemberCount(ClubhouseResult clubhouse)
	{
		return clubhouse.memberCount >= ClubhouseMaxMemberCount;
	}
	
	/// <summary>
	/// Despite the name, this and the next three properties return true while the matching step has
	/// not yet been seen, which signals that the explanation should be shown.
	/// </summary>
	public static bool HasSeenFirstVisitFTE
	{
		get { return !HaveWeSeenClubhouseFTE(StoryProgressKeys.clubhouseFirstVisit); }
	}

	public static bool HasSeenUnlockFTE
	{
		get { return IsClubhouseUnlocked && !HaveWeSeenClubhouseFTE(StoryProgressKeys.clubhouseUnlock); }
	}
	
	public static bool HasSeenTeamGoalFTE
	{
		get { return !HaveWeSeenClubhouseFTE(StoryProgressKeys.clubhouseTeamGoalComplete) && HasUncollectedTeamGoal; }
	}

	public static bool HasSeenTeamGoalCollected
	{
		get { return !HaveWeSeenClubhouseFTE(StoryProgressKeys.clubhouseTeamGoalCollectedComplete); }
	}
	
	/// <summary>
	/// Uses the opposite sense: true means nothing to show. Non-owners always get true; owners get
	/// true once the perks step is recorded.
	/// </summary>
	public static bool HasSeenPerksFTE
	{
		get { return !IsClubhouseOwner || HaveWeSeenClubhouseFTE(StoryProgressKeys.clubhousePerksOwner); }
	}

	public static bool HasSeenOfficerFTE
	{
		get 
		{ 
			// Every case except a live Officer who has not yet seen the officer step returns true
			// at this point.
			if (IsClubhouseOwner || !IsClubhouseMember || ClubhouseMember.role != ClubhouseMemberRole.Officer || HaveWeSeenClubhouseFTE(StoryProgressKeys.clubhouseMadeOfficer))
			{
				return true;
			}

			// If the stored role already says Officer, the promotion was recorded earlier, so no
			// explanation is due.
			string storedRole = StoryProgressHelper.GetString(StoryProgressKeys.clubhouseRole, null);
			if(storedRole == ClubhouseMemberRole.Officer.ToString())
			{
				return true;
			}

			return false;
		}
	}
  
	public static bool ShowApplicantFTE(ClubhouseDataResult clubhouseData)
	{
		// Only owners see the applicant explanation, and only once.
		if (!IsClubhouseOwner || HaveWeSeenClubhouseFTE(StoryProgressKeys.clubhouseApplicantOwner))
		{
			return false;
		}

    	// Both the session's action-required flag and at least one Pending entry in the member
    	// list are needed.
    	return HasNotificationForApplicant && HasPendingMembers(clubhouseData);
	}
  
	public static bool ShowPromotionFTE(ClubhouseDataResult clubhouseData)
	{
		if (!IsClubhouseOwner || HaveWeSeenClubhouseFTE(StoryProgressKeys.clubhousePromotionForOwner))
		{
			return false;
		}

		// Fewer than two entries cannot hold two Joined members, so the filter below is skipped.
		if(clubhouseData.members.Count < 2)
		{
			return false;
		}

		// Only Joined entries count. For example, three entries with one Pending leave two
		// candidates, which is enough to show it.
		var promotionCandidates = clubhouseData.members.FindAll(me => me.state == ClubhouseMemberState.Joined);
		return promotionCandidates.Count > 1;
	}
	
	public static bool ShowALobbyFTE
	{
		// Stays true until both the first-visit step and the team-goal step have been reached.
		get { return !HasStoryProgress(StoryProgressKeys.clubhouseFirstVisit, 1) || !HasStoryProgress(StoryProgressKeys.clubhouseTeamGoalComplete, 1); }
	}

	public static bool IsTeamGoalCompleted(ClubhouseDataResult clubhouseData)
	{
		// GetTeamGoal throws when the active team is not in the member list, so false here only
		// covers a member whose goal is null.
		ClubhouseGoalResult teamGoal = GetTeamGoal(clubhouseData);
		if(teamGoal == null)
		{
			return false;
		}
		
		return teamGoal.IsCompleted;
	}

	public static bool RequiresAction 
	{ 
		get { return ApplicationSession.Instance.clubhouseActionRequired; }
	}
	
	public static bool ShowMenuNotification 
	{
		get 
		{
			// Any single pending notice lights the menu badge: an uncollected goal, a role change,
			// an acceptance, a removal, or the action-required flag.
			return HasUncollectedTeamGoal || IsNewOwner || ApplicationSession.Instance.clubhouseActionRequired || WasAcceptedWhileInGame || HasBeenRemovedFromClubhouse || WasPromoted || WasDemoted; 
		}	
	}

	/// <summary>
	/// Compares the stored role with the live role. For example, stored Officer with live Owner
	/// gives true. SetNewRole writes the live role and ends the notice, and an empty stored role
	/// after leaving also gives false.
	/// </summary>
	public static bool IsNewOwner
	{
		get 
		{
			if(!IsClubhouseMember)
			{
				return false;
			}

			string storedRole = StoryProgressHelper.GetString(StoryProgressKeys.clubhouseRole, null);

			if(string.IsNullOrEmpty(storedRole))
			{
				return false;
			}
			else
			{
				if(EnumConverter.MemberRoleFromString(storedRole) == ClubhouseMemberRole.Owner)
				{
					return false;
				}
			}
			
			if(!IsClubhouseOwner)
			{
				return false;
			} 
			
			return true;
		}
	}

	/// <summary>
	/// True only when the stored role is Member and the live role is Officer. Owners are excluded
	/// first.
	/// </summary>
	public static bool WasPromoted
	{
		get 
		{
			if(!IsClubhouseMember)
			{
				return false;
			}
			
			if(IsClubhouseOwner)
			{
				return false;
			} 

			string storedRole = StoryProgressHelper.GetString(StoryProgressKeys.clubhouseRole, null);

			if(string.IsNullOrEmpty(storedRole))
			{
				return false;
			}
			else
			{
				if(EnumConverter.MemberRoleFromString(storedRole) != ClubhouseMemberRole.Member)
				{
					return false;
				}
			}
			
			if(ClubhouseMember.role != ClubhouseMemberRole.Officer)
			{
				return false;
			} 
			
			return true;
		}
	}

	/// <summary>
	/// True when the stored role is anything other than Member and the live role is Member. For
	/// example, both stored Officer and stored Owner count as a demotion.
	/// </summary>
	public static bool WasDemoted
	{
		get 
		{
			if(!IsClubhouseMember)
			{
				return false;
			}
			
			if(IsClubhouseOwner)
			{
				return false;
			} 
			
			string storedRole = StoryProgressHelper.GetString(StoryProgressKeys.clubhouseRole, null);

			if(string.IsNullOrEmpty(storedRole))
			{
				return false;
			}
			else
			{
				if(EnumConverter.MemberRoleFromString(storedRole) == ClubhouseMemberRole.Member)
				{
					return false;
				}
			}
			
			if(ClubhouseMember.role != ClubhouseMemberRole.Member)
			{
				return false;
			} 
			
			return true;
		}
	}
	
	public static bool WasAcceptedWhileInGame
	{
		// The && stops evaluation for non-members, so HasJoinedNewClubhouse never reads a null
		// record from here.
		get { return IsClubhouseMember && HasJoinedNewClubhouse; }
	}
	
	public static bool HasBeenRemovedFromClubhouse
	{
		// LeaveClubhouse writes -1 as the stored id, which reads back as null. A voluntary leave
		// therefore does not raise this notice; only a stored id with no live record does.
		get { return ClubhouseIdFromStoryProgress != null && !IsClubhouseMember; }
	}

	public static int ClubhouseCreationPrice
	{
		get { return ApplicationSession.Instance.settings.clubhouseCreateCost; }
	}

	public static int ClubhouseMaxMemberCount
	{
		get { return ApplicationSession.Instance.settings.clubhouseMaxMemberCount; }
	}

	/// <summary>
	/// Reads the same balance field as BasicTicketBalance below, through the Balance shortcut.
	/// </summary>
	public static int ClubhouseBasicBalance
	{
		get { return Balance.clubhouseBasicTicketBalance; }
	}

	public static int ClubhousePremiumBalance
	{
		get { return Balance.clubhousePremiumTicketBalance; }
	}

	public static long ClubhouseMemberId
	{
		get 
		{ 
			if(!IsClubhouseMember)
			{
				// -1 marks "not a member" for callers that need a plain long.
				return -1;
			}
			
			return ClubhouseMember.id; 
		}
	}

	public static long? ClubhouseId
	{
		get 
		{ 
			if(IsClubhouseMember)
			{
				return ClubhouseMember.clubhouseId; 
			}
			
			return null; 
		}
	}

	public static long? ClubhouseIdFromStoryProgress
	{
		get 
		{ 
			// Falls back to -1 when nothing is stored, and any value below 1 is reported as no
			// clubhouse.
			long? longVal = StoryProgressHelper.GetLong(StoryProgressKeys.clubhouseId, -1);

			if(longVal == null || longVal < 1)
			{
				return null;
			}
			
			return longVal; 
		}
	}
	
	public static string UnlockHint
	{
		// The localized hint receives the unlock level as its first format argument.
		get { return string.Format(StringTable.GetExpandedString("clubhouse.unlockHint"), ApplicationSession.Instance.settings.clubhouseUnlockLevel); }
	}

	public static string ClubhouseName
	{
		get { return !IsClubhouseMember ? string.Empty : ClubhouseMember.clubhouseName; }
	}

	public static string ClubhouseMesssage(ClubhouseResult clubhouse)
	{
		// A null or empty message falls back to the localized default; the same rule applies in
		// Description.
		return !String.IsNullOrEmpty(clubhouse.message) ? clubhouse.message : StringTable.GetExpandedString("clubhouse.defaultClubhouseMessage");
	}

	public static string Description(ClubhouseResult clubhouse)
	{
		return !String.IsNullOrEmpty(clubhouse.description) ? clubhouse.description : StringTable.GetExpandedString("clubhouse.defaultClubhouseDescription");
	}
	
	public static string ClubhouseMemberCountAsString(ClubhouseResult clubhouse)
	{
		// Uses a literal English label rather than the string table, for example "Members
		// (12/30)".
		return String.Format("Members ({0}/{1})", clubhouse.memberCount, ClubhouseMaxMemberCount);
	}
	
	public static string ClubhouseIdentifierAsString(ClubhouseResult clubhouse)
	{
		return String.Format(StringTable.GetExpandedString("clubhouse.identifier"), clubhouse.identifier);
	}
	
	public static string ClubhouseTypeAsString(ClubhouseResult clubhouse)
	{
		return String.Format(StringTable.GetExpandedString("clubhouse.type"), clubhouse.accessType.ToString());
	}

	public static string ClubhousePerksString(ClubhouseResult clubhouse)
	{
		// One enum value is left out of the count. For example, if the enum has 7 values and the
		// maximum level is 5, the total is 6 * 5 = 30, shown as "n of 30".
		int perkCount = Enum.GetValues(typeof(PlayerAbilityId)).Length-1;
		int perkMaxLevel = ApplicationSession.Instance.settings.clubhousePerksMaxLevels;
		int maxPossiblePerks = perkCount * perkMaxLevel;
		return String.Format("{0} of {1}", ClubhousePerkCount(clubhouse), maxPossiblePerks);
	}

	public static int BasicTicketBalance
	{
		get
		{
			return ApplicationSession.Instance.activeUser.balance.clubhouseBasicTicketBalance;
		}
	}

	public static int PremiumTicketBalance
	{
		get
		{
			return ApplicationSession.Instance.activeUser.balance.clubhousePremiumTicketBalance;
		}
	}

	//record story progress
	public static void RecordApplicantFTE()
	{
		// Each Record method writes the value 1, which is the step the HaveWeSeenClubhouseFTE
		// checks test for.
		StoryProgressHelper.SetInt (StoryProgressKeys.clubhouseApplicantOwner, 1);
	}

	public static void RecordPromotionForOwnerFTE()
	{
		StoryProgressHelper.SetInt (StoryProgressKeys.clubhousePromotionForOwner, 1);
	}

	public static void RecordPromotionToOfficerFTE()
	{
		// Writes the made-officer step and the stored Officer role in one batch, which clears both
		// HasSeenOfficerFTE's pending state and WasPromoted.
		StoryProgressHelper.SetMultipleValues (PromotedToOfficerProgress);
	}

	public static void RecordOwnerPerksFTE()
	{
		StoryProgressHelper.SetInt (StoryProgressKeys.clubhousePerksOwner, 1);
	}

	public static void RecordUnlockFTE()
	{
		StoryProgressHelper.SetInt (StoryProgressKeys.clubhouseUnlock, 1);
	}

	public static void RecordFirstVisitFTE()
	{
		// Each of these three records is written only if its step has not already been reached.
		if(!StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.clubhouseFirstVisit, 1))
		{
			StoryProgressHelper.SetInt (StoryProgressKeys.clubhouseFirstVisit, 1);
		}
	}

	public static void RecordTeamGoalFTE()
	{
		if(!StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.clubhouseTeamGoalComplete, 1))
		{
			StoryProgressHelper.SetInt (StoryProgressKeys.clubhouseTeamGoalComplete, 1);
		}
	}

	public static void RecordTeamGoalCollectedFTE()
	{
		if(!StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.clubhouseTeamGoalCollectedComplete, 1))
		{
			StoryProgressHelper.SetInt (StoryProgressKeys.clubhouseTeamGoalCollectedComplete, 1);
		}
	}

	public static void RecordClubhouseId()
	{
		// Requires a live membership with a non-null clubhouse id, because .Value throws on null.
		StoryProgressHelper.SetLong(StoryProgressKeys.clubhouseId, ClubhouseMember.clubhouseId.Value);
	}

	public static void SetNewRole()
	{
		// Copies the live role into story progress, ending any IsNewOwner, WasPromoted or
		// WasDemoted notice until the role changes again.
		StoryProgressHelper.SetString(StoryProgressKeys.clubhouseRole, ClubhouseMember.role.ToString());
	}

	public static ItemResult CreateItemResultForClubhouseCurrencyTooltip(ItemType itemType, int quantity)
	{
		ItemResult i = new ItemResult();
		i.itemType = itemType;
		i.quantity = quantity;
		// Only a quantity of exactly 1 is singular; 0, 5, or a negative amount all use the plural
		// name.
		bool isPlural = true;
		if(quantity == 1)
		{
			isPlural = false;
		}
		i.displayName = ClubhouseCurrencyLogic.ClubhouseCurrencyTypeToDisplayName(ClubhouseCurrencyLogic.ItemTypeToCurrencyType(itemType), isPlural);

		return i;
	}
	
	public static ClubhouseDataResult UpdateClubhouseAndIndividualMember(ClubhouseDataResult clubhouseData, CollectTeamGoalResult collectResult)
	{
		// The entry to replace is found by the collecting member's team id, not by the active
		// team.
		ClubhouseMemberResult memberToUpdate= clubhouseData.members.Find(me => me.teamId == collectResult.member.teamId);
		
		if(memberToUpdate == null)
		{
			// A collect result for a team that is not in the list is treated as an error rather
			// than ignored.
			throw new System.NotSupportedException("Couldn't find member to award the goal rewards to");
		}

		int memberIndex = clubhouseData.members.IndexOf(memberToUpdate);
		// Replaces the entry at its original index, so the list order is kept. The passed object
		// is changed in place and returned.
		clubhouseData.members[memberIndex] = collectResult.member;
		UpdateClubhouseMember(collectResult.member);

		clubhouseData.clubhouse = collectResult.clubhouse;

		return clubhouseData;
	}
	
	public static ClubhouseGoalResult GetTeamGoal(ClubhouseDataResult clubhouse)
	{
		// Throws when the active team is not in the list, so callers such as IsTeamGoalCompleted
		// must pass data that contains it.
		ClubhouseMemberResult me = clubhouse.members.Find(teamMember => teamMember.teamId == ApplicationSession.Instance.activeUser.team.id);
		
		if(me == null)
		{
			throw new System.NotSupportedException("User Team has no clubhouse goal defined");
		}

		return me.goal;
	}

	public static void LeaveClubhouse()
	{
		// The session record is cleared before the buffs are removed and the stored id and role
		// are reset.
		ClubhouseMember = null;
		ClubhousePerksLogic.RemoveClubhouseBuffs();
		StoryProgressHelper.SetMultipleValues(LeaveClubhouseStoryProgress);
	}

	public static void HandleClubhouseCreation(ClubhouseDataResult result)
	{
		// Assumes the first member in a creation result is the creating team.
		UpdateClubhouseMember(result.members[0]);
		RecordStoryProgress(result.clubhouse.id, ClubhouseMember);
	}

	public static void HandleClubhouseJoin(long clubhouseId, ClubhouseMemberResult member)
	{
		UpdateClubhouseMember(member);
		RecordStoryProgress(clubhouseId, member);
	}

	public static void StillRequiresAction(ClubhouseDataResult clubhouse)
	{
		// This only ever clears the action-required flag, once no Pending members remain; the
		// listeners are notified in either case.
		if(!HasPendingMembers(clubhouse))
		{
			ApplicationSession.Instance.clubhouseActionRequired = false;
		} 
		
		OnClubhouseAction();
	}
	
	public static List<ClubhouseMemberResult> AllPendingMembers(List<ClubhouseMemberResult> members)
	{
		return members.FindAll(me => me.state == ClubhouseMemberState.Pending);
	}
	
	public static List<ClubhouseMemberResult> AllJoinedMembers(List<ClubhouseMemberResult> members)
	{
		// Filters by state only; the order follows the input list.
		return members.FindAll(me => me.state == ClubhouseMemberState.Joined);
	}
	
	public static ConfirmationCommand EmptySearchField(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("game.emptySearchString"), StringTable.GetExpandedString("game.emptySearchStringTitle"));
	}
	
	public static ConfirmationCommand ClubhouseJoinConfirmation(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("clubhouse.clubhouseJoin"), StringTable.GetExpandedString("clubhouse.clubhouseJoinTitle"));
	}

	public static ConfirmationCommand ClubhouseApplicationConfirmation(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("clubhouse.applicationSent"), StringTable.GetExpandedString("clubhouse.applicationSentTitle"));
	}

	public static ConfirmationCommand UpgradeMessageConfirmation(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("clubhouse.upgradeMessageSuccess"), StringTable.GetExpandedString("clubhouse.upgradeMessageTitle"));
	}
	
	public static ConfirmationCommand UpgradeDescriptionConfirmation(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("clubhouse.upgradeDescriptionSuccess"), StringTable.GetExpandedString("clubhouse.upgradeDescriptionTitle"));
	}

	public static ConfirmationCommand LeaveClubhouseConfirmation(BaseCommand parent, ClubhouseDataResult clubhouse)
	{
		// This is a two-option choice dialog, unlike the single-button confirmations above, and
		// its text depends on membership, computed by LeaveClubhouseMessage.
		return CreateChoice(parent, LeaveClubhouseMessage(clubhouse), StringTable.GetExpandedString("clubhouse.leaveClubhouseTitle"));
	}

	public static ConfirmationCommand RemoveMemberConfirmation(BaseCommand parent)
	{
		return CreateChoice(parent, StringTable.GetExpandedString("clubhouse.removeMember"), StringTable.GetExpandedString("clubhouse.removeMemberTitle"));
	}
	
	public static ConfirmationCommand WasAcceptedToClubhouse(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("clubhouse.wasAccepted"), StringTable.GetExpandedString("clubhouse.wasAcceptedTitle"));
	}

	public static ConfirmationCommand WasRemovedFromClubhouse(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("clubhouse.wasRemoved"), StringTable.GetExpandedString("clubhouse.wasRemovedTitle"));
	}
	
	public static ConfirmationCommand NotEnoughBank(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("clubhouse.noBank"), StringTable.GetExpandedString("clubhouse.noBankTitle"));
	}
	
	public static ConfirmationCommand NewOwnerConfirmation(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("clubhouse.newOwnerNotice"), StringTable.GetExpandedString("clubhouse.noticeTitle"));
	}
	
	public static ConfirmationCommand OfficerPromotionConfirmation(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("clubhouse.promotedToOfficer"), StringTable.GetExpandedString("clubhouse.noticeTitle"));
	}
	
	public static ConfirmationCommand OfficerDemotionConfirmation(BaseCommand parent)
	{
		return CreateConfirm(parent, StringTable.GetExpandedString("clubhouse.demotedToMember"), StringTable.GetExpandedString("clubhouse.noticeTitle"));
	}
	
	public static string GoalName(ClubhouseGoalResult goal, bool isTeamGoal)
	{
		// For example, level 2 of 5 yields "<goal text> [LVL 2/5]".
		return string.Format("{0} [LVL {1}/{2}]", GoalTypeToString(goal, isTeamGoal), goal.currentLevel, goal.maxLevel);
	}
	
	public static string FormattedGoalTime(DateTime time)
	{
		// Uses only the clock fields of the DateTime, so any day part is dropped. For example,
		// 1:05:30 shows "1:05" (hours and minutes), and 0:04:07 shows "4:07" (minutes and
		// seconds).
		if(time.Hour > 0)
		{
			return string.Format("{0}:{1:00}", time.Hour, time.Minute);
		}
		return string.Format("{0}:{1:00}", time.Minute, time.Second);
	}
	
	public static string ProgressValue(ClubhouseGoalResult goal)
	{
		return string.Format("{0}/{1}", goal.currentValue, goal.maxValue);
	}
	
	public static float GoalProgress(ClubhouseGoalResult goal)
	{
		// Float division: for example, 30 of 120 gives 0.25. A maxValue of 0 yields Infinity or
		// NaN rather than an exception.
		return (float)goal.currentValue / (float)goal.maxValue;
	}

	public static void UpdateClubhouseMember(ClubhouseMemberResult member)
	{
		// This is the only setter path other than LeaveClubhouse; every Handle and Update method
		// ends up writing the shared session record here.
		ClubhouseMember = member;
	}

	#region Private Functions.
	/// <summary>
	/// Both builders pass null and false for the same optional arguments and differ only in the
	/// confirmation type.
	/// </summary>
	private static ConfirmationCommand CreateConfirm(BaseCommand parent, string message, string title)
	{
		return ConfirmationCommand.Create(parent, ConfirmationPanel.ConfirmationType.Confirm, null, message, title, null, false);
	}
	
	private static ConfirmationCommand CreateChoice(BaseCommand parent, string message, string title)
	{
		return ConfirmationCommand.Create(parent, ConfirmationPanel.ConfirmationType.Choice, null, message, title, null, false);
	}

	private static void RecordStoryProgress(long clubhouseId, ClubhouseMemberResult member)
	{
		// Stores the clubhouse id and role as strings in one batch, which is the baseline the
		// role-change notices compare against.
		StoryProgressHelper.SetMultipleValues(EnterClubhouseStoryProgress(clubhouseId, member.role));
	}
	private static bool HasUncollectedTeamGoal
	{
		// Needs the member's goal to be non-null when a member is present, because goal.state is
		// read directly.
		get { return ClubhouseMember != null && ClubhouseMember.goal.state == ClubhouseGoalState.Uncollected; }
	}

	private static int ClubhousePerkCount(ClubhouseResult clubhouse)
	{
		// Sums the six perk levels, so each purchased level counts once toward the "n of m"
		// figure.
		return clubhouse.battingLuckPerkLevel + clubhouse.battingVisionPerkLevel + clubhouse.battingPowerPerkLevel
				+ clubhouse.pitchingFocusPerkLevel + clubhouse.pitchingSpeedPerkLevel + clubhouse.pitchingMojoPerkLevel;
	}
  
	private static bool HasStoryProgress(string progressKey, int stepNumber)
	{
		return StoryProgressHelper.HasReachedStoryProgressStep(progressKey, stepNumber);
	}
	
	private static bool HasPendingMembers(ClubhouseDataResult clubhouseData)
	{
		return AllPendingMembers(clubhouseData.members).Count > 0;
	}
  
	private static bool HasNotificationForApplicant
	{
		get { return ApplicationSession.Instance.clubhouseActionRequired; }
	}
  
	private static bool HaveWeSeenClubhouseFTE(string progressKey)
	{
		return HasStoryProgress(progressKey, 1);
	}
  
	private static string GoalTypeToString(ClubhouseGoalResult goal, bool isTeamGoal)
	{
		switch (goal.goalType) 
		{
			case ClubhouseGoalType.Hits:
			// Hits shares its branch with default, so any goal type not listed here shows the hits
			// text.
			default:
				return FormattedGoalString(StringTable.GetExpandedString("clubhouse.goal.hits"), goal);
			case ClubhouseGoalType.Runs:
				return FormattedGoalString(StringTable.GetExpandedString("clubhouse.goal.runs"), goal);
			case ClubhouseGoalType.Wins:
				return FormattedGoalString(StringTable.GetExpandedString("clubhouse.goal.wins"), goal);
			case ClubhouseGoalType.Strikeouts:
				return FormattedGoalString(StringTable.GetExpandedString("clubhouse.goal.strikeouts"), goal);
			case ClubhouseGoalType.HomeRuns:
				return FormattedGoalString(StringTable.GetExpandedString("clubhouse.goal.homeruns"), goal);
			case ClubhouseGoalType.Upgrades:
				// Team goals and goals past level 1 use the plural upgrade text; a level-1
				// personal goal uses the singular text.
				if(goal.currentLevel > 1 || isTeamGoal)
					return FormattedGoalString(StringTable.GetExpandedString("clubhouse.goal.upgrade.multi"), goal);
				return FormattedGoalString(StringTable.GetExpandedString("clubhouse.goal.upgrade.one"), goal);
			case ClubhouseGoalType.StolenBases:
				return FormattedGoalString(StringTable.GetExpandedString("clubhouse.goal.stolenbases"), goal);
			case ClubhouseGoalType.PinchHitterHits:
				return FormattedGoalString(StringTable.GetExpandedString("clubhouse.goal.pinchhits"), goal);
		}
	}
  
	private static string FormattedGoalString(string rawString, ClubhouseGoalResult goal)
	{
		// The localized text receives the goal's maxValue as its {0} argument.
		return string.Format(rawString, goal.maxValue);
	}
  
	private static string LeaveClubhouseMessage(ClubhouseDataResult clubhouse)
	{
		// This check runs before the role check, so a sole owner gets the last-member text rather
		// than the transfer text.
		if(AllJoinedMembers(clubhouse.members).Count <= 1)
		{
			return StringTable.GetExpandedString("clubhouse.leaveClubhouseMessageLastMember");
		} 
		else if(ClubhouseMember.role == ClubhouseMemberRole.Owner)
		{
			return StringTable.GetExpandedString("clubhouse.leaveClubhouseMessageTransferOwnership");
		} 
		
		return StringTable.GetExpandedString("clubhouse.leaveClubhouseMessageMember");
	}

	private static Dictionary<string, string> EnterClubhouseStoryProgress(long clubhouseId, ClubhouseMemberRole role)
	{
		Dictionary<string, string> storyProgressValues = new Dictionary<string, string>();
		// Add is safe here because the two keys are different and the dictionary is new on each
		// call.
		storyProgressValues.Add(StoryProgressKeys.clubhouseId, clubhouseId.ToString());
		storyProgressValues.Add(StoryProgressKeys.clubhouseRole, role.ToString());

		return storyProgressValues;
	}

	private static Dictionary<string, string> LeaveClubhouseStoryProgress
	{
		get 
		{
			Dictionary<string, string> storyProgressValues = new Dictionary<string, string>();
			// -1 makes ClubhouseIdFromStoryProgress return null, and the empty role makes the
			// role-change notices return false.
			storyProgressValues.Add(StoryProgressKeys.clubhouseId, "-1");
			storyProgressValues.Add(StoryProgressKeys.clubhouseRole, string.Empty);

			return storyProgressValues;
		}
	}

	private static Dictionary<string, string> PromotedToOfficerProgress
	{
		get 
		{
			Dictionary<string, string> storyProgressValues = new Dictionary<string, string>();
			// Uses the indexer, so a repeated key would overwrite rather than throw.
			storyProgressValues[StoryProgressKeys.clubhouseMadeOfficer] = ((int)1).ToString ();
			storyProgressValues[StoryProgressKeys.clubhouseRole] = ClubhouseMemberRole.Officer.ToString ();

			return storyProgressValues;
		}
	}
	#endregion

	#region Quick Access Getters and Setters
	/// <summary>
	/// The single source of the live membership record for the whole class; null means the team is
	/// not in a clubhouse.
	/// </summary>
	private static ClubhouseMemberResult ClubhouseMember
	{
		get { return ApplicationSession.Instance.clubhouseMember; }
		set { ApplicationSession.Instance.clubhouseMember = value; }
	}

	private static BalanceResult Balance
	{
		// A shortcut to the active user's balance, used by ClubhouseBasicBalance and
		// ClubhousePremiumBalance.
		get { return ApplicationSession.Instance.activeUser.balance;}
	}


	#endregion
}
