/*
 * Sends the player to the right clubhouse screen. Clubhouse() fetches data for the id from story
 * progress and then takes one branch. Newly accepted into a private clubhouse gives a confirmation
 * and then the lobby. Removed gives a notice and then the selection screen. Otherwise there is an
 * optional new-owner confirmation, then the lobby if data exists or selection if it doesn't.
 * ActivateCommand keeps a single active child. When selection completes and the player is now a
 * member, the whole flow reruns; otherwise, and whenever the lobby completes, the command exits.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhouseCommand : TypedBaseCommand<ClubhouseCommand>
{
    /// <summary>
    /// Null data drives routing: with a stored id it counts as removal, and without one it leads to
    /// selection.
    /// </summary>
    private ClubhouseDataResult clubhouseData;
    private bool clubhouseInfoFailed;

    private BaseCommand activeCommand;
    private ClubhouseShellPanel shellPanel;

    protected override void OnRun()
    {
        CreateShellPanel();
        StartCoroutine(Clubhouse());
    }

    private void CreateShellPanel()
    {
        shellPanel = ClubhouseShellPanel.Create();
    }

    private IEnumerator Clubhouse()
    {
        // A null id is sent as-is in the data request and is one of the conditions for
        // AcceptedWhileInMenu.
        long? clubhouseId = ClubhouseLogic.ClubhouseIdFromStoryProgress;
        // If the request fails, Exit is called and the rest of the flow is skipped.
        yield return StartCoroutine(GetClubhouseInfo(clubhouseId));
        if (clubhouseInfoFailed)
        {
            yield break;
        }

        // Acceptance is tested before removal, so if both conditions hold, the acceptance branch
        // wins.
        if (WasUserAccecptedToClubhouse(clubhouseId))
        {
            yield return StartCoroutine(WasAcceptedToClubhouse());
            var clubhouseLobbyCommand = ClubhouseLobbyCommand.Create(this, clubhouseData);
            ActivateCommand(clubhouseLobbyCommand);
        }
        else if(WasUserBootedFromClubhouse(clubhouseId))
        {
            yield return StartCoroutine(HasBeenRemovedFromClubhouse());
            var clubhouseCommand = TypedBaseCommand<ClubhouseSelectionCommand>.Create(this);
            ActivateCommand(clubhouseCommand);
        }
        else
        {
            if (ClubhouseLogic.IsNewOwner)
            {
                ConfirmationCommand confirmCommand = ClubhouseLogic.NewOwnerConfirmation(this);
                yield return StartCoroutine(confirmCommand.RunAndWait());
                confirmCommand.Destroy();
                ClubhouseLogic.SetNewRole();
            }

            // For example, id null with data null gives selection, and id 5 with public data not
            // flagged as removed gives the lobby.
            ActivateCommand(CommandToActivate(clubhouseId));
        }
    }

    private IEnumerator GetClubhouseInfo(long? clubhouseId)
    {
        GetClubhouseDataRequest clubhouseDataRequest = new GetClubhouseDataRequest();
        clubhouseDataRequest.args.id = clubhouseId;
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, clubhouseDataRequest, "Get Club Info");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        // On failure clubhouseData is left at its previous value and the caller's checks are
        // skipped.
        clubhouseInfoFailed = erc.result != ExecuteRequestCommand.Result.Success;
        if (clubhouseInfoFailed)
        {
            Exit();
            yield break;
        }

        clubhouseData = clubhouseDataRequest.response.result;
        ClubhouseLogic.HandleClubhouseInfo(clubhouseDataRequest.response.result);
        if (clubhouseData != null && clubhouseData.buffs != null)
        {
            ClubhousePerksLogic.HandlePerkUpdate(clubhouseData.buffs);
        }
    }

    private BaseCommand CommandToActivate(long? clubhouseId)
    {
        if (clubhouseData == null)
        {
            return TypedBaseCommand<ClubhouseSelectionCommand>.Create(this);
        }
        
        return ClubhouseLobbyCommand.Create(this, clubhouseData);
    }

    private IEnumerator WasAcceptedToClubhouse()
    {
        ClubhouseLogic.HandleAcceptedToClubhouse(clubhouseData);
        ConfirmationCommand confirmCommand = ClubhouseLogic.WasAcceptedToClubhouse(this);
        yield return StartCoroutine(confirmCommand.RunAndWait());
        confirmCommand.Destroy();
    }

    private IEnumerator HasBeenRemovedFromClubhouse()
    {
        ClubhouseLogic.LeaveClubhouse();
        ConfirmationCommand confirmCommand = ClubhouseLogic.WasRemovedFromClubhouse(this);
        yield return StartCoroutine(confirmCommand.RunAndWait());
        confirmCommand.Destroy();
    }

    private bool WasUserAccecptedToClubhouse(long? clubhouseId)
    {
        // There are two routes to acceptance: no stored id but data for a private clubhouse, or
        // ClubhouseLogic's in-game flag plus private data. For example, id null with private data
        // gives true, and id 5 with public data gives false.
        return (AcceptedWhileInMenu(clubhouseId) ||
            (ClubhouseLogic.WasAcceptedWhileInGame && clubhouseData != null && IsPrivateClubhouse));
    }

    private bool AcceptedWhileInMenu(long? clubhouseId)
    {
        // Short-circuiting means IsPrivateClubhouse, which dereferences clubhouseData, is read
        // only when the data is non-null.
        return !clubhouseId.HasValue && clubhouseData != null && IsPrivateClubhouse;
    }

    private bool WasUserBootedFromClubhouse(long? clubhouseId)
    {
        // For example, id 5 with null data gives true through the first test, and non-null data
        // needs ClubhouseLogic to report removal.
        return RemovedWhileWeHadAClubId(clubhouseId) || RemovedFromMemberList;
    }

    private bool IsPrivateClubhouse
    {
        get
        {
            return clubhouseData.clubhouse.accessType == ClubhouseAccessType.Private;
        }
    }
     
    private bool RemovedWhileWeHadAClubId(long? clubhouseId)
    {
        return clubhouseId != null && clubhouseData == null;
    }

    private bool RemovedFromMemberList
    {
        get { return clubhouseData != null && ClubhouseLogic.WasRemovedFromClubhouse(clubhouseData); }
    }

    private void ActivateCommand(BaseCommand command)
    {
        // Only one child runs at a time: the previous one is destroyed before the new one is
        // subscribed and started.
        if (activeCommand != null)
        {
            activeCommand.Destroy();
        }
        
        command.OnComplete += HandleCommandComplete;
        command.Run();
        activeCommand = command;
    }

    /// <summary>
    /// Children are told apart by type. Selection completing restarts the whole flow, including a
    /// new fetch, when the player is now a member. In every case the finished command is destroyed
    /// and activeCommand is cleared.
    /// </summary>
    private void HandleCommandComplete(BaseCommand command)
    {
        if (command is ClubhouseSelectionCommand)
        {
            if (ClubhouseLogic.IsClubhouseMember)
            {
                StartCoroutine(Clubhouse());
            }
            else
            {
                Exit();
            }
        }

        if (command is ClubhouseLobbyCommand)
        {
            Exit();
        }

        command.Destroy();
        activeCommand = null;
    }

    protected override void OnDestroy()
    {
        if (shellPanel != null)
        {
            shellPanel.Destroy();
        }
    }
}
