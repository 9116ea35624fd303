/*
 * Shows clubhouse applicants and joined members in two grids inside one scroll table. The
 * applicant grid is filled only when the user may accept or deny members. Column buttons choose a
 * comparer for memberGrid.onCustomSort, and pressing the same button again flips the direction
 * through sortMultiplier. Entries get numbered names in creation order, and each header's number
 * sits below its entries ("1PendingHeader" before "11Pending", "10000000MemberHeader" before
 * "10000001Member"). After each change, coroutines lay the grids out again, re-anchor the column
 * highlight sprites to the last row, and cross-fade the highlight from the old column to the new
 * one.
 */
using Baseball.DAO.Results;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ClubhouseMemberPanel : BasePanel {

	[Header("Prefabs")]
	public GameObject memberEntryPrefab;
	public GameObject pendingEntryPrefab;

	public GameObject pendingHeaderPrefab;
	public GameObject memberHeaderPrefab;

	[Header("PendingMembers")]
	public GameObject pendingMemberSection;
	public UILabel pendingMemberCount;
	
	[Header("ScrollView")]
	public UIScrollView scrollView;
	public UITable scrollTable;

	public UIGrid memberGrid;
	public UIGrid pendingGrid;

	
	[Header("Labels")]
	public UILabel memberCount;

	[Header("Sort Hit Objects")]
	public GameObject nameSort;
	public GameObject leagueSort;
	public GameObject lastLoginSort;
	public GameObject contributionSort;
	public GameObject statusSort;

	[Header("Column Highlights")]
	public GameObject nameColumn;
	public GameObject leagueColumn;
	public GameObject lastLoginColumn;
	public GameObject contributionColumn;
	public GameObject statusColumn;

	public UISprite nameColumnSprite;
	public UISprite leagueColumnSprite;
	public UISprite lastLoginColumnsSprite;
	public UISprite contributionColumnSprite;
	public UISprite statusColumnSprite;
	
	[Header("Tweens")]
	public UIPlayTween playTween;
	/// <summary>
	/// These tween group ids let playTween fade out the previous column highlight and fade in the
	/// new one.
	/// </summary>
	public int columnFadeOutTweenGroup = 101;
	public int columnFadeInTweenGroup = 102;

	/// <summary>
	/// RefreshGrid compares these two and plays the fade only when they differ.
	/// </summary>
	GameObject currentColumnHeader;
	GameObject previousColumnHeader;

	GameObject pendingApplicantsHeader;

	GameObject currentSortButton;

	/// <summary>
	/// Every comparer multiplies by -sortMultiplier, so -1 keeps the comparer's natural order
	/// (names A to Z) and 1 reverses it. SortList sets it back to -1 whenever a different button is
	/// pressed.
	/// </summary>
	int sortMultiplier = -1;

	/// <summary>
	/// Guarded in CreateMemberHeader, so at most one member header is created.
	/// </summary>
	ClubhouseMemberHeaderEntry memberHeader;
	
	ClickListener c = new ClickListener();

	/// <summary>
	/// These lists let entries be found by member id and destroyed without searching the grids.
	/// </summary>
	List<ClubhousePendingEntry> allPendingMembers = new List<ClubhousePendingEntry>();
	List<ClubhouseMemberEntry> allActiveMembers = new List<ClubhouseMemberEntry>();

    public static ClubhouseMemberPanel Create() {
        return PanelHelper.Create<ClubhouseMemberPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

	public ClickListener CreateClicklistener() {
		c.Attach(nameSort);
		c.Attach(leagueSort);
		c.Attach(lastLoginSort);
		c.Attach(contributionSort);
        c.Attach(statusSort);

        return c;
    }

	/// <summary>
	/// Order: applicant rows, member rows, the count label, and the name sort (which starts its own
	/// RefreshGrid), then a full grid and table reset.
	/// </summary>
	public void Init(ClubhouseDataResult clubhouseData) {
		CreatePendingMembers(ClubhouseLogic.AllPendingMembers(clubhouseData.members));
		CreateActiveMembers(clubhouseData);
		SetMemberCount(clubhouseData);
		SetInitialSort();
		StartCoroutine(ResetGridAndTable());
	}

	/// <summary>
	/// A member with no active row is ignored. clubhouseRole must have a value, because reading
	/// .Value on an empty nullable throws.
	/// </summary>
	public void RefreshMember(TeamInfoResult teamInfo) {
		var member = allActiveMembers.Find(am => am.ClubhouseMember.id == teamInfo.team.clubhouseMemberId);
		if (member == null) {
			return;
		}

		member.UpdateRole(teamInfo.team.clubhouseRole.Value);
	}

	/// <summary>
	/// The accepted member shows up only if clubhouseData already lists them as Joined, because the
	/// member rows are rebuilt from that data.
	/// </summary>
	public void AcceptApplicant(long memberId, ClubhouseDataResult clubhouseData) {
		FindAndRemoveApplicant(memberId);

		CreateActiveMembers(clubhouseData);
		SetMemberCount(clubhouseData);
		
		StartCoroutine(ResetGridAndTable());
	}

	/// <summary>
	/// Only the applicant side changes, so the member rows and count stay as they are.
	/// </summary>
	public void RemoveApplicant(long memberId) {
        FindAndRemoveApplicant(memberId);

        StartCoroutine(ResetGridAndTable());
    }

	/// <summary>
	/// Rebuilds every member row from the given data rather than removing a single row.
	/// </summary>
	public void RemoveMember(ClubhouseDataResult clubhouseData) {
        CreateActiveMembers(clubhouseData);
        SetMemberCount(clubhouseData);
		
        StartCoroutine(ResetGridAndTable());
    }

	public void SortList(GameObject buttonPressed) {

		// The old column is saved before it is replaced, so RefreshGrid can fade it out.
		previousColumnHeader = currentColumnHeader;

		if (buttonPressed == nameSort) {
			memberGrid.onCustomSort = SortByName;
			currentColumnHeader = nameColumn;
		} else if (buttonPressed == leagueSort) {
			memberGrid.onCustomSort = SortByLeague;
			currentColumnHeader = leagueColumn;
		} else if (buttonPressed == lastLoginSort) {
			memberGrid.onCustomSort = SortByLastLogin;
			currentColumnHeader = lastLoginColumn;
		} else if (buttonPressed == contributionSort) {
			memberGrid.onCustomSort = SortByContribution;
			currentColumnHeader = contributionColumn;
		} else if (buttonPressed == statusSort) {
			memberGrid.onCustomSort = SortByStatus;
			currentColumnHeader = statusColumn;
		}

		// Example: after Init, currentSortButton is null. The first press of nameSort gives -1 (A
		// to Z), a second press gives 1 (Z to A), and pressing leagueSort then resets it to -1. A
		// button matching no branch still updates the direction and currentSortButton.
		sortMultiplier = (buttonPressed == currentSortButton) ? sortMultiplier * -1 : -1;

		currentSortButton = buttonPressed;

		StartCoroutine(RefreshGrid());
	}

	public bool ObjectIsSortButton(GameObject go) {
		return go == nameSort
			|| go == leagueSort
			|| go == lastLoginSort
			|| go == contributionSort
			|| go == statusSort;
	}

	/// <summary>
	/// An id with no applicant row does nothing. Otherwise the row is removed, the header is
	/// dropped if no applicants are left, and the count is updated.
	/// </summary>
	void FindAndRemoveApplicant(long memberId) {
        var pendingMember = allPendingMembers.Find(pe => pe.Member.id == memberId);
        if (pendingMember == null) {
            return;
        }

		RemoveEntry(pendingMember);

		RemoveApplicantHeader();

		SetPendingCount();
    }

	void CreatePendingMembers(List<ClubhouseMemberResult> members) {
		// Users without permission get no applicant rows, and SetPendingCount then hides the
		// section.
		if (!ClubhousePermissionsLogic.CanAcceptOrDenyMember) {
			SetPendingCount();
			return;
		}
		
		if (members.Count > 0) {
			CreatePendingHeader();
		}

		// Names start at 11, so they follow "1PendingHeader".
		int i = 11;
		foreach (ClubhouseMemberResult member in members) {
			var go = NGUITools.AddChild(pendingGrid.gameObject, pendingEntryPrefab);
			go.name = i.ToString() + "Pending";
			i += 1;

			var clubPendingEntry = go.GetComponent<ClubhousePendingEntry>();
			clubPendingEntry.Init(member);

			// The row itself and its accept and deny buttons all report to the shared listener.
			c.Attach(clubPendingEntry.gameObject);
			c.Attach(clubPendingEntry.acceptButton);
			c.Attach(clubPendingEntry.denyButton);

			allPendingMembers.Add(clubPendingEntry);
		}

		SetPendingCount();
	}

	void CreatePendingHeader() {
		var go = NGUITools.AddChild(pendingGrid.gameObject, pendingHeaderPrefab);
		go.name = "1PendingHeader";
		pendingApplicantsHeader = go;

	}

	void CreateMemberHeader(ClubhouseResult clubhouse) {
		if (memberHeader != null) {
            return;
        }

		var go = NGUITools.AddChild(memberGrid.gameObject, memberHeaderPrefab);
		go.name = "10000000MemberHeader";
		var clubMemberHeader = go.GetComponent<ClubhouseMemberHeaderEntry>();
		clubMemberHeader.Init(clubhouse);
		memberHeader = clubMemberHeader;
	}

	void CreateActiveMembers(ClubhouseDataResult clubhouseData) {
		// Existing rows are destroyed first, so every call rebuilds the full member list.
		ClearActiveMembers();

		// Starts one above the "10000000MemberHeader" name.
		int i = 10000001;
		foreach (ClubhouseMemberResult member in ClubhouseLogic.AllJoinedMembers(clubhouseData.members)) {
			var go = NGUITools.AddChild(memberGrid.gameObject, memberEntryPrefab);

			go.name = i.ToString() + "Member";
			i += 1;

			var clubMemberEntry = go.GetComponent<ClubhouseMemberEntry>();
			clubMemberEntry.Init(member);

			c.Attach(clubMemberEntry.gameObject);
			c.Attach(clubMemberEntry.bootButton);

			allActiveMembers.Add(clubMemberEntry);
		}
	}

	void ClearActiveMembers() {
		foreach (ClubhouseMemberEntry childEntry in allActiveMembers) {
			Destroy(childEntry.gameObject);
		}

		allActiveMembers.Clear();
	}

	void RemoveEntry(ClubhousePendingEntry entry) {
		allPendingMembers.Remove(entry);

		Destroy(entry.gameObject);

		// The grid is laid out again after the row is destroyed.
		StartCoroutine(RefreshGrid());
	}

	void SetMemberCount(ClubhouseDataResult clubhouseData) {
        // Counts only members whose state is Joined against the clubhouse maximum, for example
        // "12/30".
        memberCount.text = string.Format("{0}/{1}", clubhouseData.members.FindAll(me => me.state == ClubhouseMemberState.Joined).Count.ToString(), ClubhouseLogic.ClubhouseMaxMemberCount.ToString());
    }

	/// <summary>
	/// With 3 applicants the label reads "Pending: 3". At zero, the grid and the section are hidden
	/// and the label text is left as it was.
	/// </summary>
	void SetPendingCount() {
		bool showPendingCount = allPendingMembers.Count > 0;

		if (showPendingCount) {
			pendingMemberCount.text = string.Format("{0} {1}", "Pending:", allPendingMembers.Count.ToString());
		}

		pendingGrid.gameObject.SetActive(showPendingCount); //get rid of any extra spacing
		pendingMemberSection.SetActive(showPendingCount);

	}

	void SetInitialSort() {
		// Sets the name comparer and column only. sortMultiplier and currentSortButton keep their
		// values.
		memberGrid.onCustomSort = SortByName;
		currentColumnHeader = nameColumn;
		StartCoroutine(RefreshGrid());
	}

	void RemoveApplicantHeader() {
		//if there are no more applicants to show, remove the header for applicants so it doesn't show up if we have just one
		if (allPendingMembers.Count > 0) {
			return;
		}

		// The header is destroyed only after the last applicant is gone, and only if one was
		// created.
		if (pendingApplicantsHeader == null) {
			return;
		}

		Destroy(pendingApplicantsHeader);

		StartCoroutine(ResetGridAndTable());
	}

	/// <summary>
	/// Points the bottom anchor of all five column highlight sprites at the last row, so the
	/// highlights reach the end of the list.
	/// </summary>
	void UpdateAnchors() {
		Transform newTransform = BottomLocatorTransform;
		nameColumnSprite.bottomAnchor.target = newTransform;
		leagueColumnSprite.bottomAnchor.target = newTransform;
		lastLoginColumnsSprite.bottomAnchor.target = newTransform;
		contributionColumnSprite.bottomAnchor.target = newTransform;
		statusColumnSprite.bottomAnchor.target = newTransform;
	}

	/// <summary>
	/// Uses the last child of memberGrid, so the grid needs at least one child or the index is out
	/// of range. A row without a member entry is read as a pending entry.
	/// </summary>
	Transform BottomLocatorTransform {
		get {
			var list = memberGrid.GetChildList();
			Transform t = list[list.Count - 1];

			var member = t.gameObject.GetComponent<ClubhouseMemberEntry>();
			if (member != null) {
				return member.bottomLocator.transform;
			}
			
			var pending = t.gameObject.GetComponent<ClubhousePendingEntry>();
			return pending.bottomLocator.transform;
		}
	}

	/// <summary>
	/// Both grids are laid out, one after the other, before the anchors and scroll position are
	/// reset. The highlight fade runs only when the column changed. After the half-second fade, the
	/// outer table is laid out again.
	/// </summary>
	IEnumerator RefreshGrid() {

		yield return StartCoroutine(OneTick(memberGrid));
		yield return StartCoroutine(OneTick(pendingGrid));

		UpdateAnchors();

		scrollView.ResetPosition();

		if (previousColumnHeader == currentColumnHeader) {
			yield break;
		}

		if (previousColumnHeader != null) {
			playTween.tweenGroup = columnFadeOutTweenGroup;
			playTween.tweenTarget = previousColumnHeader;
			playTween.Play(true);
		}

		playTween.tweenGroup = columnFadeInTweenGroup;
		playTween.tweenTarget = currentColumnHeader;
		playTween.Play(true);
		
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(OneTick(scrollTable));
}

	/// <summary>
	/// Both grid layouts start without being awaited. The coroutine waits one frame plus 0.05
	/// seconds, then lays out the table and runs a full RefreshGrid.
	/// </summary>
	IEnumerator ResetGridAndTable() {
        StartCoroutine(OneTick(memberGrid));
        StartCoroutine(OneTick(pendingGrid));

        yield return 1;

        yield return new WaitForSeconds(0.05f);

        StartCoroutine(OneTick(scrollTable));
        StartCoroutine(RefreshGrid());
    }

	int SortByName(Transform a, Transform b) {
		var memberA = a.GetComponent<ClubhouseMemberEntry>();
		 var memberB = b.GetComponent<ClubhouseMemberEntry>();
		
		// A row without a member entry, such as a header, returns -1 in this and every other
		// comparer.
		if (memberA == null || memberB == null) {
			return -1;
		}

		return string.Compare(memberA.ClubhouseMember.name, memberB.ClubhouseMember.name) * -sortMultiplier;
	}

	int SortByLeague(Transform a, Transform b) {
		var memberA = a.GetComponent<ClubhouseMemberEntry>();
		var memberB = b.GetComponent<ClubhouseMemberEntry>();
		
		if (memberA == null || memberB == null) {
			return -1;
		}

		// When either member has no division, the pair counts as equal. Equal divisions fall back
		// to leagueGroupPosition, which then needs a value.
		if (!memberA.ClubhouseMember.leagueDivision.HasValue
			|| !memberB.ClubhouseMember.leagueDivision.HasValue) {
			return 0;
		}

		int returnValue = memberA.ClubhouseMember.leagueDivision.Value.CompareTo(memberB.ClubhouseMember.leagueDivision.Value);

		if (returnValue == 0) {
			returnValue = memberA.ClubhouseMember.leagueGroupPosition.Value.CompareTo(memberB.ClubhouseMember.leagueGroupPosition.Value);
		}

		return returnValue * -sortMultiplier;
	}

	int SortByLastLogin(Transform a, Transform b) {
		var memberA = a.GetComponent<ClubhouseMemberEntry>();
		var memberB = b.GetComponent<ClubhouseMemberEntry>();
		
		if (memberA == null || memberB == null) {
			return -1;
		}

		// Ordered by last login time, oldest first at the default direction.
		return (DateTime.Compare(memberA.ClubhouseMember.LastLogin, memberB.ClubhouseMember.LastLogin) * -sortMultiplier);
	}

	int SortByContribution(Transform a, Transform b) {
		var memberA = a.GetComponent<ClubhouseMemberEntry>();
		var memberB = b.GetComponent<ClubhouseMemberEntry>();
		
		if (memberA == null || memberB == null) {
			return -1;
		}
		// Uses the difference in contributions, for example 500 and 200 give 300, so lower
		// contributions come first at the default direction.
		return (memberA.ClubhouseMember.bankContributions - memberB.ClubhouseMember.bankContributions) * -sortMultiplier;
	}

	int SortByStatus(Transform a, Transform b) {
		var memberA = a.GetComponent<ClubhouseMemberEntry>();
		var memberB = b.GetComponent<ClubhouseMemberEntry>();
		
		if (memberA == null || memberB == null) {
			return -1;
		}
		// Ordered by the role enum's integer values, lowest first at the default direction.
		return (((int)memberA.ClubhouseMember.role - (int)memberB.ClubhouseMember.role) * -sortMultiplier);
	}
}
