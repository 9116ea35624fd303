/*
 * Fills one row of the clubhouse member roster from a ClubhouseMemberResult: logo, name, last
 * login, bank contribution, league division and role badge. It also decides whether the viewer may
 * boot this member, links the boot button to the member and highlights the viewer's own team. Init
 * must run first, because every helper reads the ClubhouseMember property it sets.
 */
using Baseball.DAO.Results;
using UnityEngine;
using TORRIFEN.Extensions;

public class ClubhouseMemberEntry : MonoBehaviour
{
    [Header("Locator")]
    public GameObject bottomLocator;

    [Header("OwnTeamHighlight")]
    public GameObject ownTeamHighlight;
    public UILabel ownTeamHighlightLabel;

    [Header("ButtonLinks")]
    public ClubhouseMemberButton bootMember;

    [Header("Buttons")]
    public UIButton bootButton;

    [Header("Textures")]
    public TeamLogoTexture logoTexture;
    public LeagueLogoEntryLocator leagueLogoEntryLocator;

    [Header("Sprites")]
    public UISprite memberType;

    [Header("Labels")]
    public UILabel teamName;
    public UILabel lastLogin;
    public UILabel contribution;
    public UILabel leaguePosition;

    public ClubhouseMemberResult ClubhouseMember { get; private set;}

    public void Init(ClubhouseMemberResult result)
    {
        ClubhouseMember = result;
        InitTextures();
        InitTeamData();
        InitMemberType();
        SetAllowedToBeBooted();
        LinkButtons();
        SetOwnTeamHighlight();
    }

    /// <summary>
    /// Lets a role change update only the badge without rebuilding the row. The boot button is not
    /// re-evaluated here.
    /// </summary>
    public void UpdateRole(ClubhouseMemberRole newRole)
    {
        SetRole(newRole);
    }

    private void InitTextures()
    {
        logoTexture.sku = ClubhouseMember.logoSku;
    }

    private void InitTeamData()
    {
        // The same name goes to the normal label and to the label used by the own-team highlight.
        ownTeamHighlightLabel.text = teamName.text = ClubhouseMember.name;
        lastLogin.text = TimeHelper.LastLoginString(ClubhouseMember.LastLogin);
        contribution.text = ClubhouseMember.bankContributions.ToString();
        InitLeague();
    }

    /// <summary>
    /// Members without a league division get no league logo, and their position label is left
    /// untouched. With a division but no group position, the label shows "N/A", otherwise an
    /// ordinal such as 3rd.
    /// </summary>
    private void InitLeague()
    {
        if (!ClubhouseMember.leagueDivision.HasValue) return;
        LeagueLogoEntry.Create(ClubhouseMember.leagueDivision.Value, leagueLogoEntryLocator);
        leaguePosition.text = ClubhouseMember.leagueGroupPosition.HasValue ? ClubhouseMember.leagueGroupPosition.Value.Ordinal(true) : "N/A";
    }

    private void InitMemberType()
    {
        SetRole(ClubhouseMember.role);
    }

    private void SetRole(ClubhouseMemberRole role)
    {
        if (role != ClubhouseMemberRole.Officer && role != ClubhouseMemberRole.Owner)
        {
            memberType.gameObject.SetActive(false);
            return;
        }

        memberType.spriteName = AtlasHelper.ClubhouseMemberTypeToSpriteName(role);
        memberType.gameObject.SetActive(true);
    }

    private void SetAllowedToBeBooted()
    {
        bootButton.gameObject.SetActive(CanBeBooted);
    }

    private void LinkButtons()
    {
        bootMember.Member = ClubhouseMember;
    }

    private void SetOwnTeamHighlight()
    {
        ownTeamHighlight.SetActive(ClubhouseLogic.IsOwnTeam(ClubhouseMember.teamId));
    }

    /// <summary>
    /// Each check can veto. The member must be in the viewer's own clubhouse, and the viewer needs
    /// remove permission. Non-owners may boot only plain Members, not officers or owners, and
    /// nobody can boot their own team.
    /// </summary>
    private bool CanBeBooted
    {
        get
        {
            if (ClubhouseLogic.ClubhouseId != ClubhouseMember.clubhouseId)
            {
                return false;
            }

            if (!ClubhousePermissionsLogic.CanRemoveMember)
            {
                return false;
            }

            if (!ClubhouseLogic.IsClubhouseOwner && ClubhouseMember.role != ClubhouseMemberRole.Member)
            {
                return false;
            }

            if (ClubhouseLogic.IsOwnTeam(ClubhouseMember.teamId))
            {
                return false;
            }

            return true;
        }
    }
}
