/*
 * Runs a clubhouse creation form. OnRun sets up a back-only nav handle showing soft currency,
 * builds the panel, and hooks toggle and input events that write into clubhouseSettings, then
 * loops on clicks. The name and message buttons open editing on the panel, and the logo button
 * runs a coroutine that only waits a frame. Create, which needs a non-empty name, checks Basic
 * currency and sends a create request. On success it updates clubhouse state and balance, plays
 * the created animation and exits. Both exit paths destroy the nav handle before Exit.
 */
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

public class ClubhouseCreateCommand : TypedBaseCommand<ClubhouseCreateCommand>
{
    [System.Serializable]
    public class ClubhouseSettings
    {
        public string           clubhouseName;
        public string           clubhouseMission;
        public string           logoUrl;
        public ClubhouseAccessType accesType = ClubhouseAccessType.Public;
    }

    /// <summary>
    /// FinalizeClubhouse sends only clubhouseName and accesType from these settings.
    /// </summary>
    public ClubhouseSettings clubhouseSettings = new ClubhouseSettings();

    private MenuNavCommand.NavHandle navHandle;
    private ClubhouseCreationPanel creationPanel;

    protected override void OnRun()
    {
        CreateHandle();
        CreatePanel();
        AttachEventListeners();
        StartCoroutine(ClubhouseCreation());
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllowBackOnly(new MenuNavCommand.NavHandle ());
        navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Soft;
        navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.Soft;
        navHandle.onBack = OnBackButton;
        navHandle.creator = gameObject.name;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    private void CreatePanel()
    {
        creationPanel = ClubhouseCreationPanel.Create ();
    }

    private IEnumerator ClubhouseCreation()
    {
        // A single yield defers the rest by one coroutine step.
        yield return 1;

        // Access is forced back to Public here, overriding anything toggle events wrote before
        // this point.
        clubhouseSettings.accesType = ClubhouseAccessType.Public;

        ClickListener click = creationPanel.CreateClicklistener();
        // The loop never ends on its own; the command leaves through ExitCommand, either from back
        // or after a successful create.
        while(true)
        {
            yield return StartCoroutine(click);

            GameObject clickTarget = click.Pop();

            if (clickTarget == creationPanel.nameEditButton.gameObject)
            {
                creationPanel.EditClubhouseName();
            }

            if (clickTarget == creationPanel.messageEditButton.gameObject)
            {
                creationPanel.EditClubhouseMessage();
            }

            if (clickTarget == creationPanel.changeLogoButton.gameObject)
            {
                yield return StartCoroutine(ChangeClubhouseLogo());
            }

            // With a null or empty name a create click does nothing, and the loop waits for the
            // next click.
            if(clickTarget == creationPanel.createButton.gameObject && !string.IsNullOrEmpty(clubhouseSettings.clubhouseName))
            {
                yield return StartCoroutine(FinalizeClubhouse());
            }
        }
    }

    private void AttachEventListeners()
    {
        EventDelegate.Add(creationPanel.publicClubToggle.onChange, OnPublicToggle);
        EventDelegate.Add(creationPanel.privateClubToggle.onChange, OnPrivateToggle);
        // The name is captured on every change but the message only on submit, so an unsubmitted
        // message edit is not stored in clubhouseSettings.
        EventDelegate.Add(creationPanel.nameInput.onChange, OnNameChange);
        EventDelegate.Add(creationPanel.messageInput.onSubmit, OnMessageChange);
    }

    private void DetachEventListeners()
    {
        EventDelegate.Remove(creationPanel.publicClubToggle.onChange, OnPublicToggle);
        EventDelegate.Remove(creationPanel.privateClubToggle.onChange, OnPrivateToggle);
        EventDelegate.Remove(creationPanel.nameInput.onChange, OnNameChange);
        EventDelegate.Remove(creationPanel.messageInput.onSubmit, OnMessageChange);
    }

    private void OnPublicToggle()
    {
        clubhouseSettings.accesType = ClubhouseAccessType.Public;
    }

    private void OnPrivateToggle()
    {
        clubhouseSettings.accesType = ClubhouseAccessType.Private;
    }

    private void OnNameChange()
    {
        clubhouseSettings.clubhouseName = creationPanel.nameInput.value;
        // The panel re-evaluates its creation state after each name change.
        creationPanel.ChangeCreationState();
    }

    private void OnMessageChange()
    {
        clubhouseSettings.clubhouseMission = creationPanel.messageInput.value;
    }

    private IEnumerator ChangeClubhouseLogo()
    {
        yield return null;
    }

    private IEnumerator FinalizeClubhouse()
    {
        // Insufficient funds runs its own command and returns to the loop without disabling create
        // or sending anything.
        if (!UserLogic.CanAffordPurchase(ClubhouseLogic.ClubhouseCreationPrice, CurrencyType.Basic))
        {
            InsufficientFundsCommand fCommand = InsufficientFundsCommand.Create(this, CurrencyType.Basic);
            yield return StartCoroutine(fCommand.RunAndWait());
            fCommand.Destroy();
            yield break;
        }

        // Create is disabled while the request runs and re-enabled only on failure, so on success
        // it stays disabled through the animation and the exit.
        creationPanel.DisallowCreate();
        CreateClubhouseRequest createClubhouseRequest = new CreateClubhouseRequest();
        createClubhouseRequest.args.name = clubhouseSettings.clubhouseName;
        createClubhouseRequest.args.accessType = clubhouseSettings.accesType;
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, createClubhouseRequest, "Creating Clubhouse");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            creationPanel.AllowCreate();
            yield break;
        }

        ClubhouseLogic.HandleClubhouseCreation(createClubhouseRequest.response.result.clubhouseData);
        UserLogic.BalanceUpdate(createClubhouseRequest.response.result.balance);
        yield return StartCoroutine(creationPanel.ClubhouseCreated());
        ExitCommand();
    }

    private void OnBackButton()
    {
        ExitCommand();
    }

    private void ExitCommand()
    {
        // The handle is destroyed here rather than in OnExit, so every exit path must go through
        // ExitCommand.
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        Exit();
    }

    private void DestroyPanel()
    {
        if (creationPanel != null)
            creationPanel.Destroy ();
    }

    protected override void OnDestroy()
    {
        DestroyPanel ();
    }
}
