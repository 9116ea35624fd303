/*
 * Shows a clubhouse's details, a list of its joined members and the actions the local player can
 * take. Init fills the labels, picks which action section to show, and adds one entry per member
 * to the grid. One shared click listener collects the join and apply buttons and every member
 * entry. The caller waits on it for either a button press or a tap on a member.
 */
using UnityEngine;
using System.Collections.Generic;

using Baseball.DAO.Results;

public class ClubhouseInfoPanel : BasePanel
{
	#region Prefabs

	[Header("Prefabs")]
	public GameObject		memberEntryPrefab;

	#endregion

	#region Sections

	[Header("Sections")]
	public GameObject		joinOrApplySection;
	public GameObject		pendingSection;
	public GameObject		unlockHintSection;

	#endregion

	#region Buttons

	[Header("Buttons")]
	public UIButton			joinButton;
	public UIButton			applyButton;

	#endregion

	#region Labels

	[Header("Labels")]
	public UILabel			clubhouseName;
	public UILabel			clubhouseMission;
	public UILabel			clubhouseType;
	public UILabel			clubhousePerks;
	public UILabel			clubhouseMemberCount;
	public UILabel			unlockHint;

	#endregion

	#region ScrollView
	
	[Header("ScrollView")]
	public UIScrollView		scrollView;
	public UIGrid			memberGrid;


	#endregion

	/// <summary>
	/// Created with the panel and shared by both CreateClicklistener and CreateMembers, so member
	/// entries join the same listener as the buttons whatever order they are called in.
	/// </summary>
	private ClickListener						clickListener = new ClickListener();
	private List<ClubhouseInfoMemberEntry>		allMembers = new List<ClubhouseInfoMemberEntry>();

	public ClubhouseInfoPanel()
	{
	}

	public static ClubhouseInfoPanel Create()
	{
		return PanelHelper.Create<ClubhouseInfoPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
	}

	public ClickListener CreateClicklistener()
	{		
		clickListener.Attach( joinButton );
		clickListener.Attach( applyButton );

		return clickListener;
	}

	public void Init( ClubhouseDataResult clubhouseData, bool wasAppliedTo )
	{
		SetClubInfo( clubhouseData );
		SetButtonAvailability( clubhouseData.clubhouse, wasAppliedTo );
	
		CreateMembers( ClubhouseLogic.AllJoinedMembers( clubhouseData.members ) );
	}

	private void SetClubInfo( ClubhouseDataResult clubhouseData )
	{
		clubhouseName.text				= clubhouseData.clubhouse.name;
		clubhouseMission.text			= clubhouseData.clubhouse.description;
		clubhouseMemberCount.text		= ClubhouseLogic.ClubhouseMemberCountAsString( clubhouseData.clubhouse );
		clubhouseType.text				= clubhouseData.clubhouse.accessType.ToString();
		clubhousePerks.text				= ClubhouseLogic.ClubhousePerksString( clubhouseData.clubhouse );
	}

	/// <summary>
	/// Cases are checked in priority order: a locked clubhouse feature shows the unlock hint, a
	/// pending application shows the pending section, existing membership hides all actions, and
	/// only otherwise is joining or applying offered.
	/// </summary>
	private void SetButtonAvailability( ClubhouseResult clubhouse, bool wasAppliedTo )
	{
		if( !ClubhouseLogic.IsClubhouseUnlocked )
		{
			ShowUnlockMessage();
		}
		else if( wasAppliedTo )
		{
			SetApplied();
		}
		else if( ClubhouseLogic.IsClubhouseMember )
		{
			HideAllClubhouseActions();
		}
		else
		{
			ShowJoinOrApply( clubhouse );
		}
	}

	private void ShowUnlockMessage()
	{
		unlockHint.text			= ClubhouseLogic.UnlockHint;
		pendingSection.SetActive( false );
		joinOrApplySection.SetActive( false );
		unlockHintSection.SetActive( true );
	}

	private void HideAllClubhouseActions()
	{
		unlockHintSection.SetActive( false );
		pendingSection.SetActive( false );
		joinOrApplySection.SetActive( false );
	}

	private void ShowJoinOrApply( ClubhouseResult clubhouse )
	{
		unlockHintSection.SetActive( false );
		pendingSection.SetActive( false );
		// The join or apply section stays hidden when this is the player's own clubhouse, although
		// the button choice below still runs.
		joinOrApplySection.SetActive( !ClubhouseLogic.IsOwnClubhouse( clubhouse.id ) );

		// A public club shows only the join button; any other access type shows only apply.
		bool isPublic = clubhouse.accessType == ClubhouseAccessType.Public;
		joinButton.gameObject.SetActive(  isPublic );
		applyButton.gameObject.SetActive( !isPublic );
	}

	private void SetApplied()
	{
		unlockHintSection.SetActive( false );
		joinOrApplySection.SetActive( false );
		pendingSection.SetActive( true );
	}

	private void CreateMembers( List<ClubhouseMemberResult> members )
	{
		// Names run Member10, Member11 and so on; the third member becomes Member12.
		int i = 10;

		foreach( ClubhouseMemberResult result in members )
		{
			GameObject					go = NGUITools.AddChild( memberGrid.gameObject, memberEntryPrefab );
			go.name = "Member" + i;
			i++;

			ClubhouseInfoMemberEntry	entry = go.GetComponent<ClubhouseInfoMemberEntry>();

			entry.Init( result );

			// The entry's object is registered with the shared listener so that tapping a member
			// also completes the wait.
			clickListener.Attach( entry.gameObject );

			allMembers.Add( entry );
		}
	}
}
