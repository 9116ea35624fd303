/*
 * Runs the clubhouse lobby screen and two of the child screens it can open over it.
 * ClubhouseLobbyCommand builds the lobby and nav panels, runs at most one first-time step, then
 * loops on clicks. A nav toggle replaces the current child command (members, perks or settings)
 * with a new one, passing it the lobby's current ClubhouseDataResult, nav handle and nav panel.
 * When a child is replaced or backed out of, HandleCommandComplete copies that child's data back
 * into the lobby. Every server call runs an ExecuteRequestCommand with RunAndWait and destroys it
 * at once, and only a successful response replaces the held data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;

/// <summary>
/// Holds the clubhouse data the lobby panels draw from, and at most one child screen in
/// activeCommand.
/// </summary>
public class ClubhouseLobbyCommand : TypedBaseCommand<ClubhouseLobbyCommand>
{
    public enum Result
    {
        Exit,
        RemovedFromClubhouse
    }

    /// <summary>
    /// Registered with MenuNavCommand in CreateHandle. Each show or hide replaces it with the value
    /// a template returns, and child commands get the value it holds when they are created.
    /// </summary>
    private MenuNavCommand.NavHandle navHandle;

    private ClubhouseLobbyPanel lobbyPanel;
    private ClubhouseNavPanel   navPanel;
    private ClubhouseFTEPanel   ftePanel;

    /// <summary>
    /// The child screen currently shown over the lobby. It is null while the lobby itself is
    /// visible, which is how OnBackButton decides between closing the child and leaving the lobby.
    /// </summary>
    private BaseCommand activeCommand;

    /// <summary>
    /// Replaced as a whole after each successful request or child completion, and updated in place
    /// only for the message text in ChangeMission.
    /// </summary>
    private ClubhouseDataResult clubhouseData;

    public Result CommandResult { get; private set; }

    /// <summary>
    /// The data must be set here, before Run, because OnRun builds the panels from it.
    /// </summary>
    public static ClubhouseLobbyCommand Create(BaseCommand parent, ClubhouseDataResult clubhouseData)
    {
        ClubhouseLobbyCommand command = TypedBaseCommand<ClubhouseLobbyCommand>.Create(parent);

        command.clubhouseData = clubhouseData;

        return command;
    }

    /// <summary>
    /// The handle is registered first so the back button already reaches OnBackButton while Lobby
    /// builds the panels and runs its first-time step.
    /// </summary>
    protected override void OnRun()
    {
        CreateHandle();

        StartCoroutine(Lobby());
    }

    /// <summary>
    /// Starts in back-only mode and tags the handle with this object's name as its creator.
    /// </summary>
    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllowBackOnly(new MenuNavCommand.NavHandle());
        navHandle.onBack = OnBackButton;
        navHandle.creator = gameObject.name;

        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    /// <summary>
    /// Called only after CheckForFTE finishes, so the chat and message inputs do nothing during the
    /// first-time step. DetachPanelInputs removes the same three handlers.
    /// </summary>
    private void AttachPanelInputs()
    {
        EventDelegate.Add(lobbyPanel.chatInput.onChange, OnChangeChatMessage);
        EventDelegate.Add(lobbyPanel.chatInput.onSubmit, OnSubmitChatMessage);
        EventDelegate.Add(lobbyPanel.messageInput.onSubmit, OnEditMessage);
    }

    /// <summary>
    /// Returns quietly when the lobby panel was never created or is already gone.
    /// </summary>
    private void DetachPanelInputs()
    {
        if (lobbyPanel == null)
        {
            return;
        }

        EventDelegate.Remove(lobbyPanel.chatInput.onChange, OnChangeChatMessage);
        EventDelegate.Remove(lobbyPanel.chatInput.onSubmit, OnSubmitChatMessage);
        EventDelegate.Remove(lobbyPanel.messageInput.onSubmit, OnEditMessage);
    }

    /// <summary>
    /// Typing in the chat box switches the feed to chat, so the user sees the chat stream while
    /// writing.
    /// </summary>
    private void OnChangeChatMessage()
    {
        lobbyPanel.SetFeedType(clubhouseData, ClubhouseFeedMessageType.Chat);
    }

    /// <summary>
    /// Input events cannot yield, so the request runs as its own coroutine.
    /// </summary>
    private void OnSubmitChatMessage()
    {
        StartCoroutine(SendChatMessage());
    }

    private void OnEditMessage()
    {
        StartCoroutine(ChangeMission());
    }


    private void CreatePanels()
    {
        lobbyPanel = ClubhouseLobbyPanel.Create();
        lobbyPanel.Init(clubhouseData);

        navPanel = ClubhouseNavPanel.Create();
        navPanel.Init(clubhouseData);
    }

    /// <summary>
    /// The fixed order is panels, first-time step, inputs, a one-frame wait, goal timer, and then
    /// the click loop.
    /// </summary>
    IEnumerator Lobby()
    {
        CreatePanels();

        yield return StartCoroutine(CheckForFTE());
        AttachPanelInputs();

        // has to be delayed to not pick up the ListenOnce button press
        yield return 1;

        // RefreshGoals attaches this handler again after every expiry.
        AttachGoalTimer();
        StartCoroutine(ListenForLobbyClick());
    }

    /// <summary>
    /// Runs only when ClubhouseLogic.ShowALobbyFTE is set. The first true condition in the chain
    /// picks a single step; for example, when the first two checks are false and HasSeenOfficerFTE
    /// is false, only the promotion step runs. The global nav is hidden for the whole step.
    /// ftePanel is created and destroyed even when no branch matches.
    /// </summary>
    private IEnumerator CheckForFTE()
    {
        if (!ClubhouseLogic.ShowALobbyFTE)
        {
            yield break;
        }

        ftePanel = ClubhouseFTEPanel.Create();

        NavHandleOff();

        if (ClubhouseLogic.HasSeenFirstVisitFTE)
        {
            yield return StartCoroutine(ftePanel.ShowFirstVisit());
            ClubhouseLogic.RecordFirstVisitFTE();
        }
        else if (ClubhouseLogic.HasSeenTeamGoalFTE)
        {
            yield return StartCoroutine(ftePanel.ShowTeamGoal());
            ClubhouseLogic.RecordTeamGoalFTE();
        }
        else if (!ClubhouseLogic.HasSeenOfficerFTE)
        {
            yield return StartCoroutine(ShowPromotionFTE());
        }
        else if (ClubhouseLogic.WasPromoted)
        {
            // ShowConfirmation calls SetNewRole once the dialog is closed.
            yield return StartCoroutine(ShowConfirmation(ClubhouseLogic.OfficerPromotionConfirmation(this)));
        }
        else if (ClubhouseLogic.WasDemoted)
        {
            yield return StartCoroutine(ShowConfirmation(ClubhouseLogic.OfficerDemotionConfirmation(this)));
        }

        ftePanel.Destroy();

        NavHandleOn();
    }

    /// <summary>
    /// Fetches the clubhouse again by ClubhouseLogic.ClubhouseId. On failure the whole lobby exits
    /// and clubhouseData keeps its old value. On success the response replaces it.
    /// </summary>
    IEnumerator GetClubhouseInfo()
    {
        GetClubhouseDataRequest clubhouseDataRequest = new GetClubhouseDataRequest();
        clubhouseDataRequest.args.id = ClubhouseLogic.ClubhouseId;

        var erc = ExecuteRequestCommand.Create(this, clubhouseDataRequest, "Get Club Info");

        yield return StartCoroutine(erc.RunAndWait());

        // Destroyed as soon as it finishes, so both paths below release it.
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            ExitCommand();
            yield break;
        }

        clubhouseData = clubhouseDataRequest.response.result;
    }

    /// <summary>
    /// Uses its own local panel rather than the ftePanel field.
    /// </summary>
    private IEnumerator ShowPromotionFTE()
    {
        ClubhouseFTEPanel fteController = ClubhouseFTEPanel.Create();

        yield return StartCoroutine(fteController.ShowPromotionForMember());

        ClubhouseLogic.RecordPromotionToOfficerFTE();

        fteController.Destroy();
    }

    /// <summary>
    /// SetNewRole runs after the dialog closes, whatever the user chose.
    /// </summary>
    private IEnumerator ShowConfirmation(ConfirmationCommand confirmCommand)
    {
        yield return StartCoroutine(confirmCommand.RunAndWait());

        confirmCommand.Destroy();

        ClubhouseLogic.SetNewRole();
    }

    /// <summary>
    /// Started when the team goal timer expires. It fetches fresh data, redraws both panels from
    /// it, and attaches the timer again, because OnGoalTimerExpired removed the handler.
    /// </summary>
    IEnumerator RefreshGoals()
    {
        yield return StartCoroutine(GetClubhouseInfo());

        navPanel.Refresh(clubhouseData);
        lobbyPanel.Refresh(clubhouseData);

        AttachGoalTimer();
    }

    /// <summary>
    /// The ClickListener covers both panels and is itself run as a coroutine. It yields until a
    /// click, and Pop returns the clicked object. All buttons are turned off while the click is
    /// handled, so no second flow can start during an await. The checks are separate ifs rather
    /// than else-ifs, so one object can trigger several of them; deep links are checked for every
    /// click.
    /// </summary>
    IEnumerator ListenForLobbyClick()
    {
        ClickListener click = lobbyPanel.CreateClicklistener();
        click.Append(navPanel.CreateClicklistener());

        while (true)
        {
            yield return StartCoroutine(click);

            GameObject clickTarget = click.Pop();

            click.EnableAllButtons(false);

            // Objects whose name starts with "Entry" go to ShowTeamInfo, which still needs a
            // ClubhouseMemberEntry component.
            if (clickTarget.name.StartsWith("Entry"))
            {
                yield return StartCoroutine(ShowTeamInfo(clickTarget));
            }
            if (clickTarget == lobbyPanel.chatButton.gameObject)
            {
                lobbyPanel.StartChat();
            }
            if (clickTarget == lobbyPanel.cycleFeedTypeButton.gameObject)
            {
                lobbyPanel.CycleFeedType(clubhouseData);
            }
            if (clickTarget == lobbyPanel.editMessageButton.gameObject)
            {
                lobbyPanel.EditMessage();
            }
            // A toggle acts only when it reads on after the click.
            if (clickTarget == navPanel.membersToggle.gameObject && navPanel.membersToggle.value)
            {
                Members();
            }
            if (clickTarget == navPanel.operationsToggle.gameObject && navPanel.operationsToggle.value)
            {
                Perks();
            }
            if (clickTarget == navPanel.settingsToggle.gameObject && navPanel.settingsToggle.value)
            {
                Settings();
            }
            if (WantsToCollectGoal(clickTarget))
            {
                yield return StartCoroutine(CollectGoal(clickTarget));
            }

            CheckForDeepLink(clickTarget);

            click.EnableAllButtons(true);
        }
    }

    /// <summary>
    /// Only the global nav changes here. The lobby's nav panel is left as it is, unlike in ShowNav.
    /// </summary>
    private void NavHandleOn()
    {
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    private void NavHandleOff()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    /// <summary>
    /// Each attach must be matched by a detach, or repeated refreshes would stack handlers and
    /// start several refreshes at once.
    /// </summary>
    private void AttachGoalTimer()
    {
        lobbyPanel.teamGoalEntry.GoalTimer.OnTimerExpired += OnGoalTimerExpired;
    }

    private void DetachGoalTimer()
    {
        lobbyPanel.teamGoalEntry.GoalTimer.OnTimerExpired -= OnGoalTimerExpired;
    }

    /// <summary>
    /// Detaches first so one expiry starts exactly one refresh, and RefreshGoals attaches the
    /// handler again afterwards.
    /// </summary>
    private void OnGoalTimerExpired()
    {
        DetachGoalTimer();
        StartCoroutine(RefreshGoals());
    }

    /// <summary>
    /// Does nothing unless the object carries a ClubhouseMemberEntry. The lobby opens the team view
    /// with no permission flags.
    /// </summary>
    private IEnumerator ShowTeamInfo(GameObject clickTarget)
    {
        ClubhouseMemberEntry entry = clickTarget.GetComponent<ClubhouseMemberEntry>();
        if (entry == null)
        {
            yield break;
        }

        OpponentTeamCommand opponentCommand = OpponentTeamCommand.Create(this, entry.ClubhouseMember.teamId, OpponentTeamCommand.PermissionFlags.None);
        yield return StartCoroutine(opponentCommand.RunAndWait());
        opponentCommand.Destroy();
    }

    /// <summary>
    /// Sends nothing when the text is empty or equal to the input's defaultText. On failure the
    /// input is reset to defaultText. On success the panel and the cached message take the new
    /// text, then a confirmation is shown.
    /// </summary>
    IEnumerator ChangeMission()
    {
        string editedMessage = lobbyPanel.messageInput.value;

        if (string.IsNullOrEmpty(editedMessage))
        {
            yield break;
        }

        // no change
        if (editedMessage == lobbyPanel.messageInput.defaultText)
        {
            yield break;
        }

        UpdateClubhouseMessageRequest messageRequest = new UpdateClubhouseMessageRequest();

        messageRequest.args.message = editedMessage;

        var erc = ExecuteRequestCommand.Create(this, messageRequest, "Updating Clubhouse Message");

        yield return StartCoroutine(erc.RunAndWait());

        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            // reset the text 
            lobbyPanel.UpdateMessage(lobbyPanel.messageInput.defaultText);
        }
        else
        {
            lobbyPanel.UpdateMessage(messageRequest.args.message);
            // The text is updated in place, so later redraws show the new message without fetching
            // again.
            clubhouseData.clubhouse.message = messageRequest.args.message;

            ConfirmationCommand confirmCommand = ClubhouseLogic.UpgradeMessageConfirmation(this);
            yield return StartCoroutine(confirmCommand.RunAndWait());

            confirmCommand.Destroy();
        }
    }

    /// <summary>
    /// Sends the collect request. On success it pushes the new balance, merges the result into the
    /// clubhouse data, plays the panel's collect animation, and may show a first-time step.
    /// </summary>
    private IEnumerator CollectGoal(GameObject clickTarget)
    {
        // The nav is hidden for the whole collect flow and shown again however it ends.
        HideNav();

        CollectTeamGoalRequest teamGoalRequest = new CollectTeamGoalRequest();

        var erc = ExecuteRequestCommand.Create(this, teamGoalRequest, "Collecting Team Goals");

        yield return StartCoroutine(erc.RunAndWait());

        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            ShowNav();
            yield break;
        }

        // The user's balance is updated before the panel animation runs.
        UserLogic.BalanceUpdate(teamGoalRequest.response.result.balance);

        // UpdateClubhouseAndIndividualMember builds the new data from the old data and the
        // response, unlike the other requests, whose response replaces the data outright.
        clubhouseData = ClubhouseLogic.UpdateClubhouseAndIndividualMember(clubhouseData, teamGoalRequest.response.result);

        yield return StartCoroutine(lobbyPanel.CollectCowbell(clubhouseData));

        if (ClubhouseLogic.HasSeenTeamGoalCollected)
        {
            yield return StartCoroutine(PerksCollectedFTE());
        }

        ShowNav();
    }

    /// <summary>
    /// Reuses the ftePanel field and records the step once it has been shown.
    /// </summary>
    IEnumerator PerksCollectedFTE()
    {
        ftePanel = ClubhouseFTEPanel.Create();

        yield return StartCoroutine(ftePanel.ShowTeamGoalCollected());
        ClubhouseLogic.RecordTeamGoalCollectedFTE();

        ftePanel.Destroy();
    }

    /// <summary>
    /// Blank or whitespace-only text sends nothing. On failure the input is cleared only for the
    /// TextIsProfane error; otherwise the text stays for another try. On success the response
    /// replaces clubhouseData and the lobby panel is redrawn.
    /// </summary>
    IEnumerator SendChatMessage()
    {
        if (StringHelper.IsNullOrWhiteSpace(lobbyPanel.chatInput.value))
        {
            yield break;
        }

        SendClubhouseChatMessageRequest messageRequest = new SendClubhouseChatMessageRequest();

        messageRequest.args.text = lobbyPanel.chatInput.value;

        var erc = ExecuteRequestCommand.Create(this, messageRequest, "Sending Chat Message");

        yield return StartCoroutine(erc.RunAndWait());

        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            if (messageRequest.error.code == (int)ErrorCode.TextIsProfane)
            {
                lobbyPanel.ClearInput();
            }

            yield break;
        }

        clubhouseData = messageRequest.response.result;

        lobbyPanel.Refresh(clubhouseData);
    }

    /// <summary>
    /// Decides only by whether the object carries a ClubhouseCollectGoalButton component.
    /// </summary>
    private bool WantsToCollectGoal(GameObject clickTarget)
    {
        return clickTarget.GetComponent<ClubhouseCollectGoalButton>() != null;
    }

    /// <summary>
    /// Both the DeepLinkButton component and its deepLink must be non-null before the link is
    /// handed to ApplicationCommand.
    /// </summary>
    void CheckForDeepLink(GameObject clickTarget)
    {
        DeepLinkButton deeplinkButton = clickTarget.GetComponent<DeepLinkButton>();

        if (deeplinkButton != null && deeplinkButton.deepLink != null)
        {
            ApplicationCommand.instance.MenuDeeplinkInterject(deeplinkButton.deepLink);
        }
    }

    /// <summary>
    /// Clicking the tab of the screen that is already open does nothing. Otherwise the tabs are
    /// locked (the new child unlocks them once it listens for clicks), the old child is closed with
    /// its data copied back, and a new child starts with the lobby's current data, nav handle and
    /// nav panel. Perks and Settings follow the same steps.
    /// </summary>
    private void Members()
    {
        if (activeCommand is ClubhouseMemberCommand)
        {
            return;
        }

        navPanel.LockTabs();

        DeactivateActiveCommand();

        ClubhouseMemberCommand memberCommand = ClubhouseMemberCommand.Create(this, clubhouseData, navHandle, navPanel);

        ActivateCommand(memberCommand);
    }

    private void Perks()
    {
        if (activeCommand is ClubhousePerksCommand)
        {
            return;
        }

        navPanel.LockTabs();

        DeactivateActiveCommand();

        ClubhousePerksCommand perksCommand = ClubhousePerksCommand.Create(this, clubhouseData, navHandle, navPanel);

        ActivateCommand(perksCommand);
    }

    private void Settings()
    {
        if (activeCommand is ClubhouseSettingsCommand)
        {
            return;
        }

        navPanel.LockTabs();

        DeactivateActiveCommand();

        ClubhouseSettingsCommand settingsCommand = ClubhouseSettingsCommand.Create(this, clubhouseData, navHandle, navPanel);

        ActivateCommand(settingsCommand);
    }

    /// <summary>
    /// Calls HandleCommandComplete directly so the old child's data is copied back even though it
    /// never completed. Then it removes the handler and destroys the child. The lobby panel is
    /// hidden even when no child was open. activeCommand is not cleared here because
    /// ActivateCommand overwrites it next.
    /// </summary>
    private void DeactivateActiveCommand()
    {
        if (activeCommand != null)
        {
            HandleCommandComplete(activeCommand);
            activeCommand.OnComplete -= HandleCommandComplete;

            activeCommand.Destroy();
        }

        lobbyPanel.Hide(true);
    }

    /// <summary>
    /// The handler is attached before Run, so a completion raised during Run is still caught.
    /// </summary>
    private void ActivateCommand(BaseCommand command)
    {
        command.OnComplete += HandleCommandComplete;
        command.Run();

        activeCommand = command;
    }

    /// <summary>
    /// Copies data back from whichever child type finished. For settings, the lobby exits when the
    /// user is no longer a member, and the data copy and message update still follow. Perks changes
    /// lead to a full lobby redraw, while member changes only replace the data.
    /// </summary>
    private void HandleCommandComplete(BaseCommand command)
    {
        if (command is ClubhouseSettingsCommand)
        {
            if (!ClubhouseLogic.IsClubhouseMember)
            {
                ExitCommand();
            }

            clubhouseData = (command as ClubhouseSettingsCommand).ClubhouseData;

            lobbyPanel.UpdateMessage(clubhouseData.clubhouse.message);
        }
        if (command is ClubhousePerksCommand)
        {
            clubhouseData = (command as ClubhousePerksCommand).clubhouseData;

            lobbyPanel.Refresh(clubhouseData);
        }
        if (command is ClubhouseMemberCommand)
        {
            clubhouseData = (command as ClubhouseMemberCommand).ClubhouseData;
        }
    }

    /// <summary>
    /// With a child open, back returns to the lobby: the data is copied back, the child is
    /// destroyed and cleared, the toggles are reset, and the lobby panel is shown. With no child
    /// open, back leaves the lobby.
    /// </summary>
    private void OnBackButton()
    {
        if (activeCommand != null)
        {
            HandleCommandComplete(activeCommand);
            activeCommand.Destroy();
            activeCommand = null;

            navPanel.ClearToggles();

            lobbyPanel.Hide(false);
        }
        else
        {
            ExitCommand();
        }
    }

    /// <summary>
    /// Detaches the inputs and removes the nav handle before Exit. The panels are destroyed later
    /// in OnDestroy.
    /// </summary>
    private void ExitCommand()
    {
        DetachPanelInputs();

        MenuNavCommand.Instance.DestroyHandle(navHandle);

        Exit();
    }

    /// <summary>
    /// Hides both the lobby's nav panel and the global nav. ShowNav reverses both.
    /// </summary>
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


    /// <summary>
    /// The timer handler is removed before the panel is destroyed. The null checks cover
    /// destruction before the panels were built.
    /// </summary>
    private void DestroyPanels()
    {
        if (lobbyPanel != null)
        {
            lobbyPanel.teamGoalEntry.GoalTimer.OnTimerExpired -= OnGoalTimerExpired;
            lobbyPanel.Destroy();
        }
        if (navPanel != null)
        {
            navPanel.Destroy();
        }
    }

    protected override void OnDestroy()
    {
        DestroyPanels();
    }
}

/// <summary>
/// Child screen listing members and applicants. It edits its own ClubhouseData reference, which the
/// lobby reads back, and shares the lobby's nav panel and handle.
/// </summary>
public class ClubhouseMemberCommand : TypedBaseCommand<ClubhouseMemberCommand>
{
    private ClubhouseMemberPanel memberPanel;
    private ClubhouseFTEPanel ftePanel;
    private ClubhouseNavPanel navPanel;

    private MenuNavCommand.NavHandle navHandle;

    public ClubhouseDataResult ClubhouseData { get; private set; }

    public static ClubhouseMemberCommand Create(BaseCommand parent, ClubhouseDataResult clubhouseData, MenuNavCommand.NavHandle navHandle, ClubhouseNavPanel navPanel)
    {
        ClubhouseMemberCommand command = TypedBaseCommand<ClubhouseMemberCommand>.Create(parent);

        command.ClubhouseData = clubhouseData;
        command.navHandle = navHandle;
        command.navPanel = navPanel;

        return command;
    }

    /// <summary>
    /// The panel is built first. The first-time check then decides whether a tutorial runs before
    /// clicks are handled.
    /// </summary>
    protected override void OnRun()
    {
        CreatePanel();

        StartCoroutine(CheckForNormalOrFTEFlow());
    }

    private void CreatePanel()
    {
        memberPanel = ClubhouseMemberPanel.Create();
        memberPanel.Init(ClubhouseData);
    }

    /// <summary>
    /// Shows at most one first-time step, and the applicant step wins if both apply. The click loop
    /// is started afterwards without waiting on it.
    /// </summary>
    private IEnumerator CheckForNormalOrFTEFlow()
    {
        if (ClubhouseLogic.ShowApplicantFTE(ClubhouseData))
        {
            yield return StartCoroutine(ShowApplicantFTE());
        }
        else if (ClubhouseLogic.ShowPromotionFTE(ClubhouseData))
        {
            yield return StartCoroutine(ShowPromotionForOwnerFTE());
        }

        StartCoroutine(ListenForClick());
    }

    /// <summary>
    /// The nav is hidden while the step plays, and the step is recorded only after its panel has
    /// been destroyed.
    /// </summary>
    private IEnumerator ShowApplicantFTE()
    {
        HideNav();

        ftePanel = ClubhouseFTEPanel.Create();

        yield return StartCoroutine(ftePanel.ShowApplicant());

        ftePanel.Destroy();

        ClubhouseLogic.RecordApplicantFTE();

        ShowNav();
    }

    private IEnumerator ShowPromotionForOwnerFTE()
    {
        HideNav();

        ftePanel = ClubhouseFTEPanel.Create();

        yield return StartCoroutine(ftePanel.ShowPromotionForOwner());

        ftePanel.Destroy();

        ClubhouseLogic.RecordPromotionForOwnerFTE();

        ShowNav();
    }

    /// <summary>
    /// Waits one frame, then unlocks the tabs the lobby locked. Sort buttons re-sort the list and
    /// the loop waits again. Member buttons act according to their state. Any other object goes to
    /// ShowTeamInfo, which ignores objects that have no entry. Buttons are not turned off while a
    /// request runs.
    /// </summary>
    private IEnumerator ListenForClick()
    {
        yield return 1;

        navPanel.UnlockTabs();

        ClickListener click = memberPanel.CreateClicklistener();

        while (true)
        {
            yield return StartCoroutine(click);

            var clickTarget = click.Pop();

            if (memberPanel.ObjectIsSortButton(clickTarget))
            {
                memberPanel.SortList(clickTarget);
                continue;
            }

            if (HandleMemberInteraction(clickTarget))
            {
                ClubhouseMemberButton memberButton = clickTarget.GetComponent<ClubhouseMemberButton>();
                // Accept and Deny are handled first. Every other state removes the member after a
                // confirmation.
                if (memberButton.state == ClubhouseMemberButton.ButtonState.Accept)
                {
                    yield return StartCoroutine(AcceptApplicant(memberButton.Member));
                }
                else if (memberButton.state == ClubhouseMemberButton.ButtonState.Deny)
                {
                    yield return StartCoroutine(DenyApplicant(memberButton.Member));
                }
                else // remove
                {
                    yield return StartCoroutine(RemoveMember(memberButton.Member));
                }

                continue;
            }

            yield return StartCoroutine(ShowTeamInfo(clickTarget));
        }
    }

    /// <summary>
    /// True when the object carries a ClubhouseMemberButton. The caller fetches that component
    /// again.
    /// </summary>
    private bool HandleMemberInteraction(GameObject clickTarget)
    {
        ClubhouseMemberButton clubhouseMemberButton = clickTarget.GetComponent<ClubhouseMemberButton>();

        return clubhouseMemberButton != null;
    }

    /// <summary>
    /// On success the response replaces ClubhouseData, the panel moves the applicant by id, and
    /// StillRequiresAction is called with the new data. On failure the data and the panel stay as
    /// they were.
    /// </summary>
    IEnumerator AcceptApplicant(ClubhouseMemberResult member)
    {
        AcceptClubhouseMemberRequest acceptRequest = new AcceptClubhouseMemberRequest();

        acceptRequest.args.memberId = member.id;

        var erc = ExecuteRequestCommand.Create(this, acceptRequest, "Accepting Applicant to Clubhouse");

        yield return StartCoroutine(erc.RunAndWait());

        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }

        ClubhouseData = acceptRequest.response.result;
        memberPanel.AcceptApplicant(member.id, acceptRequest.response.result);
        ClubhouseLogic.StillRequiresAction(ClubhouseData);
    }

    /// <summary>
    /// Sends the same remove request as RemoveMember, but without a confirmation, and drops the row
    /// through RemoveApplicant by id.
    /// </summary>
    IEnumerator DenyApplicant(ClubhouseMemberResult member)
    {
        RemoveClubhouseMemberRequest removeRequest = new RemoveClubhouseMemberRequest();

        removeRequest.args.memberId = member.id;

        var erc = ExecuteRequestCommand.Create(this, removeRequest, "Removing Applicant/Member from Clubhouse");

        yield return StartCoroutine(erc.RunAndWait());

        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }

        ClubhouseData = removeRequest.response.result;
        memberPanel.RemoveApplicant(member.id);
        ClubhouseLogic.StillRequiresAction(ClubhouseData);
    }

    /// <summary>
    /// Only an explicit No cancels. Any other confirmation result goes ahead with the removal. The
    /// panel is then redrawn from the whole response.
    /// </summary>
    IEnumerator RemoveMember(ClubhouseMemberResult member)
    {
        ConfirmationCommand confirmCommand = ClubhouseLogic.RemoveMemberConfirmation(this);
        yield return StartCoroutine(confirmCommand.RunAndWait());
        confirmCommand.Destroy();

        if (confirmCommand.Result == ConfirmationCommand.ConfirmationResult.No)
        {
            yield break;
        }


        RemoveClubhouseMemberRequest removeRequest = new RemoveClubhouseMemberRequest();

        removeRequest.args.memberId = member.id;

        var erc = ExecuteRequestCommand.Create(this, removeRequest, "Removing Applicant/Member from Clubhouse");

        yield return StartCoroutine(erc.RunAndWait());

        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }

        ClubhouseData = removeRequest.response.result;
        memberPanel.RemoveMember(removeRequest.response.result);
    }

    /// <summary>
    /// Opens the team view with friend actions allowed. Promoting or demoting is allowed only for
    /// Joined members, so pending applicants can be viewed but their role cannot be changed. An
    /// Update result patches the cached role and redraws that row.
    /// </summary>
    IEnumerator ShowTeamInfo(GameObject clickTarget)
    {
        ClubhouseMemberResult member = TeamToShow(clickTarget);
        if (member == null)
        {
            yield break;
        }

        HideNav();

        OpponentTeamCommand opponentCommand = OpponentTeamCommand.Create(this, member.teamId, OpponentTeamCommand.PermissionFlags.CanViewFriendActions);
        opponentCommand.CanPromoteOrDemote(member.state == ClubhouseMemberState.Joined);
        yield return StartCoroutine(opponentCommand.RunAndWait());
        opponentCommand.Destroy();

        if (opponentCommand.Result == OpponentTeamCommand.CommandResult.Update)
        {
            UpdateClubhouseData(opponentCommand.TeamInfo);
            memberPanel.RefreshMember(opponentCommand.TeamInfo);
        }

        ShowNav();
    }

    /// <summary>
    /// Checks for a member entry first and then a pending entry. It returns null for any other
    /// object, and the caller then does nothing.
    /// </summary>
    private ClubhouseMemberResult TeamToShow(GameObject clickTarget)
    {
        ClubhouseMemberEntry memberEntry = clickTarget.GetComponent<ClubhouseMemberEntry>();
        if (memberEntry != null)
        {
            return memberEntry.ClubhouseMember;
        }

        ClubhousePendingEntry pendingEntry = clickTarget.GetComponent<ClubhousePendingEntry>();
        if (pendingEntry != null)
        {
            return pendingEntry.Member;
        }

        return null;
    }

    /// <summary>
    /// Patches only the matching member's role, in place. If no member has the team's clubhouse
    /// member id, the data is left unchanged.
    /// </summary>
    private void UpdateClubhouseData(TeamInfoResult teamInfo)
    {
        ClubhouseMemberResult member = ClubhouseData.members.Find((me) =>
        {
            return me.id == teamInfo.team.clubhouseMemberId.Value;
        });

        if (member == null)
        {
            return;
        }

        member.role = teamInfo.team.clubhouseRole.Value;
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

    /// <summary>
    /// Destroys only its own panel, because the nav panel belongs to the lobby.
    /// </summary>
    protected override void OnDestroy()
    {
        if (memberPanel != null)
        {
            memberPanel.Destroy();
        }
    }
}

/// <summary>
/// Child screen for buying perks with the clubhouse bank. The lobby reads its clubhouseData back
/// and redraws the lobby from it.
/// </summary>
public class ClubhousePerksCommand : TypedBaseCommand<ClubhousePerksCommand>
{
    private ClubhousePerksPanel perksPanel;
    private ClubhouseFTEPanel ftePanel;
    private ClubhouseNavPanel navPanel;

    public ClubhouseDataResult clubhouseData { get; private set; }

    private MenuNavCommand.NavHandle navHandle;

    public static ClubhousePerksCommand Create(BaseCommand parent, ClubhouseDataResult clubhouseData, MenuNavCommand.NavHandle navHandle, ClubhouseNavPanel navPanel)
    {
        ClubhousePerksCommand command = TypedBaseCommand<ClubhousePerksCommand>.Create(parent);

        command.clubhouseData = clubhouseData;
        command.navHandle = navHandle;
        command.navPanel = navPanel;

        return command;
    }

    protected override void OnRun()
    {
        CreatePanel();

        StartCoroutine(CheckForNormalOrFTEFlow());
    }

    private void CreatePanel()
    {
        perksPanel = ClubhousePerksPanel.Create();
        perksPanel.Init(clubhouseData.clubhouse);
    }

    /// <summary>
    /// The perks first-time step runs only until it has been recorded, and the click loop starts
    /// after it.
    /// </summary>
    private IEnumerator CheckForNormalOrFTEFlow()
    {
        if (!ClubhouseLogic.HasSeenPerksFTE)
        {
            yield return StartCoroutine(ShowFTE());
        }

        StartCoroutine(ListenForClick());
    }

    /// <summary>
    /// Only the global nav is hidden here. This command never hides the shared nav panel.
    /// </summary>
    IEnumerator ShowFTE()
    {
        HideNav();

        ftePanel = ClubhouseFTEPanel.Create();
        yield return StartCoroutine(ftePanel.ShowOwnerPerks());
        ftePanel.Destroy();

        ClubhouseLogic.RecordOwnerPerksFTE();

        ShowNav();
    }

    /// <summary>
    /// Unlocks the tabs right away, with no one-frame wait. All buttons are off during a purchase,
    /// so only one purchase runs at a time.
    /// </summary>
    IEnumerator ListenForClick()
    {
        navPanel.UnlockTabs();

        ClickListener click = perksPanel.CreateClicklistener();

        while (true)
        {
            yield return StartCoroutine(click);

            var clickTarget = click.Pop();

            ClubhousePerksButton button = clickTarget.GetComponent<ClubhousePerksButton>();
            if (button != null)
            {
                click.EnableAllButtons(false);

                yield return StartCoroutine(PurchasePerk(button));

                click.EnableAllButtons(true);
            }
        }
    }

    /// <summary>
    /// When the bank cannot cover the perk, a NotEnoughBank dialog is shown and no request is sent.
    /// The level asked for is computed from the button's own clubhouse. On success the returned
    /// buffs are applied, the response replaces clubhouseData, and the balance animation runs
    /// before the perk row is redrawn.
    /// </summary>
    IEnumerator PurchasePerk(ClubhousePerksButton perk)
    {
        ConfirmationCommand confirmCommand = null;

        if (!ClubhousePerksLogic.CanAffordPerk(perk.playerAbility, clubhouseData.clubhouse))
        {
            confirmCommand = ClubhouseLogic.NotEnoughBank(this);
            yield return StartCoroutine(confirmCommand.RunAndWait());
            confirmCommand.Destroy();

            yield break;
        }

        PurchaseClubhousePerkRequest purchaseRequest = new PurchaseClubhousePerkRequest();
        purchaseRequest.args.abilityId = perk.playerAbility;
        purchaseRequest.args.level = ClubhousePerksLogic.NextValue(perk.playerAbility, perk.clubhouse);

        var erc = ExecuteRequestCommand.Create(this, purchaseRequest, "Purchasing Perk");

        yield return StartCoroutine(erc.RunAndWait());

        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }

        ClubhousePerksLogic.HandlePerkUpdate(purchaseRequest.response.result.buffs);

        clubhouseData = purchaseRequest.response.result;

        yield return StartCoroutine(perksPanel.DecrementBalance(clubhouseData.clubhouse.bankBalance));
        yield return StartCoroutine(perksPanel.RefreshPerk(perk, clubhouseData.clubhouse));
    }

    /// <summary>
    /// Switches only the global nav, unlike the member screen, which also hides the nav panel.
    /// </summary>
    private void HideNav()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    private void ShowNav()
    {
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    /// <summary>
    /// Destroys only the perks panel. The nav panel and handle stay with the lobby.
    /// </summary>
    protected override void OnDestroy()
    {
        if (perksPanel != null)
        {
            perksPanel.Destroy();
        }
    }
}
