/*
 * Shows one clubhouse member in an info list: the team logo, the team name and, for officers and
 * owners only, a role badge.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhouseInfoMemberEntry : MonoBehaviour
{
    [Header("Locator")]
    public GameObject bottomLocator;

    [Header("Textures")]
    public TeamLogoTexture logoTexture;

    [Header("Sprites")]
    public UISprite memberType;

    [Header("Labels")]
    public UILabel teamName;

    public ClubhouseMemberResult ClubhouseMember { get; private set; }

    public void Init(ClubhouseMemberResult result)
    {
        ClubhouseMember = result;
        InitTextures();
        InitTeamData();
        InitMemberType();
    }

    private void InitTextures()
    {
        logoTexture.sku = ClubhouseMember.logoSku;
    }

    private void InitTeamData()
    {
        teamName.text = ClubhouseMember.name;
    }

    private void InitMemberType()
    {
        SetRole(ClubhouseMember.role);
    }

    /// <summary>
    /// Only Officer and Owner roles get a badge sprite, and every other role hides it. The sprite
    /// is re-activated when a badge is shown, so a reused entry recovers from an earlier hide.
    /// </summary>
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
}
