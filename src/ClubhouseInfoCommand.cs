/*
 * Shows the details of one clubhouse and handles joining or applying. Create stores the summary
 * clubhouse and two flags. OnRun sets a back-only nav handle and fetches the full data by id,
 * exiting on failure, then builds the info panel and listens for clicks. Member entries open that
 * team's view, join sends a join request and exits on success, and apply sends the same request,
 * shows a confirmation, sets CommandResult to Applied and exits. The panel is hidden during each
 * click's handling and shown again after.
 */
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

public class ClubhouseInfoCommand : TypedBaseCommand<ClubhouseInfoCommand>
{
    public enum Result
    {
        None,
        Applied,
    }

    /// <summary>
    /// Stays None unless an application completes; join and back both leave it None.
    /// </summary>
    public Result CommandResult
    {
        get;
        private set;
    }

    private MenuNavCommand.NavHandle navHandle;
    private ClubhouseResult clubhouse;
    private ClubhouseDataResult clubhouseData;
    private ClubhouseInfoPanel infoPanel;
    private bool wasAppliedTo;
    /// <summary>
    /// When true, member team views get the CanViewFriendActions permission; when false they get
    /// None.
    /// </summary>
    private bool canViewFriendActions;

    public static ClubhouseInfoCommand Create(BaseCommand parent,
                                              ClubhouseResult clubhouse, 
                                              bool wasAppliedTo,
                                              bool canViewFriendActions)
    {
        var command = TypedBaseCommand<ClubhouseInfoCommand>.Create(parent);
        command.clubhouse = clubhouse;
        command.wasAppliedTo = wasAppliedTo;
        command.canViewFriendActions = canViewFriendActions;
        return command;
    }
    
    protected override void OnRun()
    {
        CreateHandle();
        StartCoroutine(GetClubInfo());
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllowBackOnly(new MenuNavCommand.NavHandle ());
        navHandle.onBack = OnBackButton;
        navHandle.creator = gameObject.name;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    private void CreatePanel()
    {
        infoPanel = ClubhouseInfoPanel.Create();
        infoPanel.Init(clubhouseData, wasAppliedTo);
    }

    private IEnumerator GetClubInfo()
    {
        // The panel is built only if the fetch succeeded.
        yield return StartCoroutine(GetClubhouseData());
        // Data is null after a failed fetch, where Exit has already been called, and also when a
        // successful response carries no result; either way no panel is built.
        if (clubhouseData == null)
            yield break;
        CreatePanel();
        StartCoroutine(ListenForClick());
    }

    private IEnumerator GetClubhouseData()
    {
        GetClubhouseDataRequest clubhouseDataRequest = new GetClubhouseDataRequest();
        clubhouseDataRequest.args.id = clubhouse.id;
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, clubhouseDataRequest, "Get Club Info");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        // On failure the command exits and the response result is not read.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            Exit();
            yield break;
        }

        clubhouseData = clubhouseDataRequest.response.result;
    }

    private IEnumerator ListenForClick()
    {
        ClickListener click = infoPanel.CreateClicklistener();
        while(true)
        {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();

            // The panel is hidden before dispatch and shown again after every click, including
            // clicks that match no button.
            infoPanel.Hide(true);
            // Member rows are recognised by a name prefix such as "Member3", and rows without a
            // ClubhouseInfoMemberEntry are ignored.
            if (clickTarget.name.StartsWith("Member"))
            {
                yield return StartCoroutine(ShowTeamInfo(clickTarget));
            }

            if (clickTarget == infoPanel.joinButton.gameObject)
            {
                yield return StartCoroutine(JoinClubhouse(clickTarget));
            }

            if (clickTarget == infoPanel.applyButton.gameObject)
            {
                yield return StartCoroutine(ApplyToClubhouse(clickTarget));
            }
            infoPanel.Hide(false);
        }
    }

    private IEnumerator ShowTeamInfo(GameObject clickTarget)
    {
        ClubhouseInfoMemberEntry entry = clickTarget.GetComponent<ClubhouseInfoMemberEntry>();
        if (entry == null)
            yield break;

        OpponentTeamCommand.PermissionFlags permissions =
            (canViewFriendActions) ? OpponentTeamCommand.PermissionFlags.CanViewFriendActions : OpponentTeamCommand.PermissionFlags.None;

        OpponentTeamCommand opponentCommand = OpponentTeamCommand.Create(this, entry.ClubhouseMember.teamId, permissions);
        yield return StartCoroutine(opponentCommand.RunAndWait());
        opponentCommand.Destroy();
    }

    private IEnumerator JoinClubhouse(GameObject clickTarget)
    {
        JoinClubhouseRequest joinRequest = new JoinClubhouseRequest();
        joinRequest.args.id = clubhouse.id;

        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, joinRequest, "Joining Clubhouse");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();
        if (erc.result != ExecuteRequestCommand.Result.Success)
            yield break;

        ClubhouseLogic.HandleClubhouseJoin(clubhouse.id, joinRequest.response.result);
        ExitCommand();
    }

    /// <summary>
    /// This sends the same JoinClubhouseRequest as JoinClubhouse, but instead of calling
    /// HandleClubhouseJoin it shows an application confirmation and records Applied.
    /// </summary>
    private IEnumerator ApplyToClubhouse(GameObject clickTarget)
    {
        JoinClubhouseRequest joinRequest = new JoinClubhouseRequest();
        joinRequest.args.id = clubhouse.id;
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, joinRequest, "Joining Clubhouse");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
            yield break;
        
        ConfirmationCommand confirmCommand = ClubhouseLogic.ClubhouseApplicationConfirmation(this);
        yield return StartCoroutine(confirmCommand.RunAndWait());
        confirmCommand.Destroy();
        CommandResult = Result.Applied;
        ExitCommand();
    }

    private void OnBackButton()
    {
        ExitCommand();
    }

    /// <summary>
    /// The nav handle is destroyed here rather than in OnExit, so back, join and apply all release
    /// it through this method.
    /// </summary>
    private void ExitCommand()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        Exit();
    }

    protected override void OnDestroy()
    {
        if (infoPanel != null)
        {
            infoPanel.Destroy();
        }
    }
}
