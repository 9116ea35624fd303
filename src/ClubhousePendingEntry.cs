/*
 * Shows one pending join request with the applicant's logo and name, plus accept and deny buttons
 * linked to that member.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhousePendingEntry : MonoBehaviour
{
    [Header("BottomLocator")]
    public GameObject bottomLocator;

    [Header("ButtonLinks")]
    public ClubhouseMemberButton acceptMember, denyMember;

    [Header("Buttons")]
    public UIButton acceptButton, denyButton;
    public GameObject buttonSeparator;

    [Header("Labels")]
    public UILabel teamName;

    [Header("Textures")]
    public TeamLogoTexture teamLogo;

    public ClubhouseMemberResult Member { get; private set; }

    public void Init(ClubhouseMemberResult member)
    {
        Member = member;
        SetLabelsAndTextures();
        LinkButtons();
        HideRestrictedButtons();
    }

    private void SetLabelsAndTextures()
    {
        teamLogo.sku = Member.logoSku;
        teamName.text = Member.name;
    }

    private void LinkButtons()
    {
        acceptMember.Member = Member;
        denyMember.Member = Member;
    }

    /// <summary>
    /// Without accept or deny permission, both buttons and their separator are hidden. With
    /// permission, they are left as the prefab has them.
    /// </summary>
    private void HideRestrictedButtons()
    {
        if (!ClubhousePermissionsLogic.CanAcceptOrDenyMember)
        {
            acceptButton.gameObject.SetActive(false);
            denyButton.gameObject.SetActive(false);
            buttonSeparator.SetActive(false);
        }
    }
}
