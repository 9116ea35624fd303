/*
 * Runs the settings tab of the player's clubhouse: leaving, copying the id, editing the
 * description and changing privacy. Create takes the clubhouse data together with a nav handle and
 * nav panel that belong to the caller. OnRun builds the panel, hooks the description field's
 * submit event and starts a click loop. Description edits arrive through that submit event, not
 * the click loop, and each submit starts its own coroutine. Changes the server confirms are
 * written back into ClubhouseData. Leaving the clubhouse is the only path here that exits the
 * command.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhouseSettingsCommand : TypedBaseCommand<ClubhouseSettingsCommand>
{
    public ClubhouseDataResult ClubhouseData { get; private set; }
    private ClubhouseSettingsPanel settingsPanel;
    private ClubhouseNavPanel navPanel;
    private MenuNavCommand.NavHandle navHandle;

    public static ClubhouseSettingsCommand Create(BaseCommand parent, ClubhouseDataResult clubhouseData, MenuNavCommand.NavHandle navHandle, 
                                                  ClubhouseNavPanel navPanel)
    {
        var settingsCommand = TypedBaseCommand<ClubhouseSettingsCommand>.Create(parent);
        settingsCommand.ClubhouseData = clubhouseData;
        // The nav handle and nav panel come from the caller; this command neither creates nor
        // destroys them.
        settingsCommand.navHandle = navHandle;
        settingsCommand.navPanel = navPanel;

        return settingsCommand;
    }
    
    protected override void OnRun()
    {
        CreatePanel();
        AttachEventListeners();

        StartCoroutine(ListenForClick());
    }

    private void CreatePanel()
    {
        settingsPanel = ClubhouseSettingsPanel.Create();
        settingsPanel.Init(ClubhouseData);
    }

    private void AttachEventListeners()
    {
        EventDelegate.Add(settingsPanel.descriptionInput.onSubmit, OnMissionInput);
    }

    private void DetachEventListeners()
    {
        EventDelegate.Remove(settingsPanel.descriptionInput.onSubmit, OnMissionInput);
    }

    private void OnMissionInput()
    {
        StartCoroutine(ChangeDescription());
    }

    private void HideNav()
    {
        navPanel.Hide(true);
        navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }
    
    private void ShowNav()
    {
        navPanel.Hide(false);
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }
    
    private IEnumerator ListenForClick()
    {
        yield return 1;
        // Tabs are unlocked one frame after the panel is built.
        navPanel.UnlockTabs();
        var click = settingsPanel.CreateClicklistener();
        while (true)
        {
            yield return StartCoroutine(click);
            var clickTarget = click.Pop();

            if (clickTarget == settingsPanel.leaveButton.gameObject)
            {
                yield return StartCoroutine(LeaveClubhouse());
                continue;
            }

            if (clickTarget == settingsPanel.copyButton.gameObject)
            {
                // Copies the current clubhouse id from ClubhouseLogic, not from ClubhouseData, to
                // the clipboard.
                TORRIFENNativeUtilities.SetClipboard(ClubhouseLogic.ClubhouseId.ToString());
            }
            
            if (clickTarget == settingsPanel.editButton.gameObject)
            {
                // This only opens the field for editing. Saving happens later, when the field
                // submits and OnMissionInput runs.
                settingsPanel.EditDescription();
            }

            if (clickTarget == settingsPanel.privacyButton.gameObject)
            {
                var privacyCommand = ClubhousePrivacyCommand.Create(this, ClubhouseData.clubhouse);
                yield return StartCoroutine(privacyCommand.RunAndWait());
                privacyCommand.Destroy();
                // privacyCommand.Clubhouse is the object that was passed in, updated only if the
                // save succeeded. Writing it back and refreshing the panel shows the current
                // privacy.
                ClubhouseData.clubhouse = privacyCommand.Clubhouse;
                settingsPanel.UpdatePrivacy(ClubhouseData.clubhouse);
            }
        }
    }

    private IEnumerator ChangeDescription()
    {
        // Empty text, or text equal to the field's default text, counts as no change, and nothing
        // is sent.
        string defaultValue = settingsPanel.descriptionInput.value;

        if (string.IsNullOrEmpty(defaultValue))
        {
            yield break;
        }

        if (defaultValue == settingsPanel.descriptionInput.defaultText)
        {
            yield break;
        }

        var descriptionRequest = new UpdateClubhouseDescriptionRequest();
        descriptionRequest.args.description = defaultValue;
        var erc = ExecuteRequestCommand.Create(this, descriptionRequest, "Updating Clubhouse Description");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();
        
        // On failure the shown message reverts to the default text. On success the local
        // description is updated and a confirmation is shown.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            settingsPanel.UpdateMessage(settingsPanel.descriptionInput.defaultText);
        }
        else
        {
            settingsPanel.UpdateMessage(descriptionRequest.args.description);
            ClubhouseData.clubhouse.description = descriptionRequest.args.description;
            var confirmCommand = ClubhouseLogic.UpgradeDescriptionConfirmation(this);
            yield return StartCoroutine(confirmCommand.RunAndWait());
            confirmCommand.Destroy();
        }
    }

    private IEnumerator LeaveClubhouse()
    {
        var confirmCommand = ClubhouseLogic.LeaveClubhouseConfirmation(this, ClubhouseData);
        yield return StartCoroutine(confirmCommand.RunAndWait());
        confirmCommand.Destroy();

        // Only an explicit No cancels; any other confirmation result goes ahead with the leave
        // request.
        if (confirmCommand.Result == ConfirmationCommand.ConfirmationResult.No)
        {
            yield break;
        }
        
        var leaveRequest = new LeaveClubhouseRequest();
        // Requires ClubhouseLogic to hold a current clubhouse id; Value throws
        // InvalidOperationException when it is null.
        leaveRequest.args.id = ClubhouseLogic.ClubhouseId.Value;
        var erc = ExecuteRequestCommand.Create(this, leaveRequest, "Leaving Clubhouse");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }

        // Local clubhouse state is cleared only after the server has confirmed the leave.
        ClubhouseLogic.LeaveClubhouse();
        Exit();
    }

    protected override void OnDestroy()
    {
        // Only the settings panel is destroyed here; the nav handle and nav panel stay with the
        // caller.
        if (settingsPanel != null)
        {
            settingsPanel.Destroy();
        }
    }
}
