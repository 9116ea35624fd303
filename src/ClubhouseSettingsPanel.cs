/*
 * Shows a clubhouse's settings: its identifier, access type, description input, and buttons to
 * leave, copy, edit and change privacy. Init fills the labels and description from the clubhouse
 * data and shows the edit and privacy buttons only to admins. Later, UpdateMessage and
 * UpdatePrivacy let the caller push changed values without a full Init.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class ClubhouseSettingsPanel : BasePanel 
{
    [Header("Buttons")]
    public UIButton leaveButton;
    public UIButton copyButton;
    public UIButton editButton;
    public UIButton privacyButton;

    [Header("Input")]
    public UIInput descriptionInput;

    [Header("Labels")]
    public UILabel clubhouseIdentifier;
    public UILabel clubhouseType;

    [Header("Subsections")]
    public UITable clubhouseDescriptionTable;

    private ClickListener clickListener = new ClickListener();

    public static ClubhouseSettingsPanel Create()
    {
        return PanelHelper.Create<ClubhouseSettingsPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
    }

    public ClickListener CreateClicklistener()
    {
        // Reuses the panel's listener field, so calling this twice attaches the buttons to the
        // same instance again.
        clickListener.Attach (leaveButton);
        clickListener.Attach (copyButton);
        clickListener.Attach (editButton);
        clickListener.Attach (privacyButton);

        return clickListener;
    }

    public void Init(ClubhouseDataResult clubhouseData)
    {
        SetClubInfo(clubhouseData);
        SetAdminRights();
    }

    public void EditDescription()
    {
        // Selecting the input puts it into edit mode directly, so the edit button does not need
        // its own text field.
        descriptionInput.isSelected = true;
    }

    public void UpdateMessage(string message)
    {
        descriptionInput.value = message;
    }

    public void UpdatePrivacy(ClubhouseResult clubhouse)
    {
        clubhouseType.text = clubhouse.accessType.ToString();
    }

    private void SetClubInfo(ClubhouseDataResult clubhouseData)
    {
        clubhouseIdentifier.text = clubhouseData.clubhouse.identifier;
        clubhouseType.text = clubhouseData.clubhouse.accessType.ToString();
        SetClubMission( clubhouseData.clubhouse );
    }

    private void SetAdminRights()
    {
        bool hasAdminPriviledge = ClubhousePermissionsLogic.HasAdminPriviledge;
        // Non-admins never see the edit or privacy buttons, so those actions cannot be started
        // from this panel.
        editButton.gameObject.SetActive(hasAdminPriviledge);
        privacyButton.gameObject.SetActive(hasAdminPriviledge);
    }

    private void SetClubMission(ClubhouseResult clubhouse)
    {
        string description = ClubhouseLogic.Description( clubhouse );
        // When the description equals the localized default, it is shown only as placeholder text
        // and the input value stays empty, so starting an edit does not begin with the default
        // text.
        if (description == StringTable.GetExpandedString("clubhouse.defaultClubhouseDescription"))
        {
            descriptionInput.defaultText = description;
        }
        else
        {
            descriptionInput.value = description;

        }
    }
}
