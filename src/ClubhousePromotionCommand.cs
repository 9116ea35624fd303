/*
 * Shows a promote/demote prompt for one clubhouse member inside a team info panel and sends the
 * chosen role to the server. Create takes the member's team info and the host panel. The prompt is
 * parented to that panel's promotion locator and revealed, then a click loop runs. A successful
 * role change writes the new role into TeamInfo, sets Result to Changed, fades the team info panel
 * and exits. A failed request leaves the loop waiting for another click.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhousePromotionCommand : TypedBaseCommand<ClubhousePromotionCommand>
{
    public enum CommandResult
    {
        None,
        Changed
    }

    /// <summary>
    /// Stays None unless a role update succeeds; the caller can read it once the command has
    /// finished.
    /// </summary>
    public CommandResult Result { get; private set; }
    public TeamInfoResult TeamInfo { get; private set; }

    private ClubhousePromotionPanel promotionPanel;
    private MenuNavCommand.NavHandle navHandle;

    private TeamInfoPanel teamInfoPanel;

    public static ClubhousePromotionCommand Create(BaseCommand parent, TeamInfoResult teamInfo, TeamInfoPanel teamInfoPanel)
    {
        var promotionCommand = TypedBaseCommand<ClubhousePromotionCommand>.Create(parent);
        promotionCommand.TeamInfo = teamInfo;
        promotionCommand.teamInfoPanel = teamInfoPanel;

        return promotionCommand;
    }

    protected override void OnRun()
    {
        CreateHandle();
        CreatePanel();

        StartCoroutine(Promotion());
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    private void CreatePanel()
    {
        promotionPanel = ClubhousePromotionPanel.Create();
        // Parenting to the locator and zeroing localPosition places the prompt exactly at the
        // locator's position inside the team info panel.
        promotionPanel.gameObject.transform.parent = teamInfoPanel.promotionLocator.transform;
        promotionPanel.gameObject.transform.localPosition = Vector3.zero;
        promotionPanel.Init(TeamInfo);
    }

    private IEnumerator Promotion()
    {
        yield return 1;
        // The reveal animation finishes before any click is accepted.
        yield return StartCoroutine(teamInfoPanel.RevealPromotion());
        var click = promotionPanel.CreateClicklistener();
        while (true)
        {
            yield return StartCoroutine(click);
            var clickTarget = click.Pop();
            if (clickTarget == promotionPanel.promoteButton.gameObject)
            {
                yield return StartCoroutine(UpdateRole(ClubhouseMemberRole.Officer));
                continue;
            }

            if (clickTarget == promotionPanel.demoteButton.gameObject)
            {
                yield return StartCoroutine(UpdateRole(ClubhouseMemberRole.Member));
                continue;
            }

            // The close and cancel buttons both leave through CloseDown, which hides the promotion
            // area without sending any request.
            if (clickTarget == promotionPanel.closeButton.gameObject || clickTarget == promotionPanel.cancelButton.gameObject)
            {
                yield return StartCoroutine(CloseDown());
            }
        }
    }

    private IEnumerator UpdateRole(ClubhouseMemberRole newRole)
    {
        var roleRequest = new UpdateClubhouseMemberRoleRequest();
        // Requires the team to carry a clubhouse member id; Value throws InvalidOperationException
        // when it is null.
        roleRequest.args.memberId = TeamInfo.team.clubhouseMemberId.Value;
        // The role is sent as its integer enum value, for example Officer or Member cast to int.
        roleRequest.args.memberRole = (int) (newRole);
        var erc = ExecuteRequestCommand.Create(this, roleRequest, "Updating Member Role");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        // On failure nothing local changes, Result stays None, and the click loop goes on waiting.
        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            yield break;
        }

        // The role is written into the caller's TeamInfo object, so the caller sees the change
        // without another request.
        TeamInfo.team.clubhouseRole = newRole;
        Result = CommandResult.Changed;
        yield return StartCoroutine(teamInfoPanel.FadeOut());
        ExitCommand();
    }

    private IEnumerator CloseDown()
    {
        yield return StartCoroutine(teamInfoPanel.HidePromotion());
        ExitCommand();
    }

    private void ExitCommand()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        Exit();
    }

    protected override void OnDestroy()
    {
        if (promotionPanel != null)
        {
            promotionPanel.Destroy();
        }
    }
}
