/*
 * Builds the clubhouse's top navigation: three tab toggles, the clubhouse name label and an info
 * badge that shows when ClubhouseLogic.RequiresAction is true. Init subscribes to the static
 * ClubhouseLogic.OnClubhouseAction event and OnDestroy unsubscribes, so the panel's lifetime
 * bounds the subscription. The badge is set from the flag on Init and Refresh; between those calls
 * the event handler can only hide it. Tabs can be locked and unlocked by turning their colliders
 * off and on, which leaves each toggle's checked state as it is.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class ClubhouseNavPanel : BasePanel 
{
    public GameObject infoNotification;

    [Header("Toggles")]
    public UIToggle operationsToggle;
    public UIToggle membersToggle;
    public UIToggle settingsToggle;

    [Header("Labels")]
    public UILabel clubhouseName;

    public static ClubhouseNavPanel Create()
    {
        return PanelHelper.Create<ClubhouseNavPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener listener = new ClickListener();
        listener.Attach (operationsToggle);
        listener.Attach (membersToggle);
        listener.Attach (settingsToggle);

        return listener;
    }

    public void Init(ClubhouseDataResult clubhouseData)
    {
        // Each Init call adds another handler to the static event, so call it once per panel
        // instance; OnDestroy removes one.
        ClubhouseLogic.OnClubhouseAction += UpdateNotification;
        SetInfoNotification();
        SetClubhouseName(clubhouseData);
    }

    public void Refresh(ClubhouseDataResult clubhouseData)
    {
        SetInfoNotification();
    }

    public void ClearToggles()
    {
        // All three toggles go to false, leaving no tab selected, e.g. before a fresh tab choice.
        operationsToggle.Set (false, true);
        membersToggle.Set (false, true);
        settingsToggle.Set (false, true);
    }

    public void LockTabs()
    {
        // Disabling the BoxCollider2D stops the toggle from receiving touches while keeping it
        // visible and keeping its current state; UnlockTabs undoes exactly this.
        operationsToggle.GetComponent<BoxCollider2D>().enabled = false;
        membersToggle.GetComponent<BoxCollider2D>().enabled = false;
        settingsToggle.GetComponent<BoxCollider2D>().enabled = false;
    }

    public void UnlockTabs()
    {
        operationsToggle.GetComponent<BoxCollider2D>().enabled = true;
        membersToggle.GetComponent<BoxCollider2D>().enabled = true;
        settingsToggle.GetComponent<BoxCollider2D>().enabled = true;
    }

    private void HideAdmin(ClubhouseDataResult clubhouseData)
    {
        if (ClubhousePermissionsLogic.HasAdminPriviledge == false)
            return;
        operationsToggle.gameObject.SetActive (false);
        membersToggle.gameObject.SetActive (false);
        settingsToggle.gameObject.SetActive (false);
    }

    private void SetInfoNotification()
    {
        // Shows the badge when the flag is true and hides it when false, so it can both show and
        // hide.
        infoNotification.SetActive (ClubhouseLogic.RequiresAction);
    }

    private void SetClubhouseName(ClubhouseDataResult clubhouseData)
    {
        clubhouseName.text = clubhouseData.clubhouse.name;
    }

    private void UpdateNotification ()
    {
        // The handler only hides the badge when no action is pending; it never shows it, so a new
        // pending action appears only after the next Init or Refresh.
        if (ClubhouseLogic.RequiresAction == false)
        {
            infoNotification.gameObject.SetActive(false);
        }   
    }

    private ClubhouseMemberResult ClubhouseMemberResultForUser(ClubhouseDataResult clubhouseData)
    {
        return clubhouseData.members.Find (me => me.teamId == ApplicationSession.Instance.activeUser.team.id);
    }

	private void OnDestroy()
	{
		// Without this the static event would keep a reference to the destroyed panel and call
		// UpdateNotification on it.
		ClubhouseLogic.OnClubhouseAction -= UpdateNotification;
	}
}
