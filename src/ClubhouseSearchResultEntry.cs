/*
 * Shows one clubhouse search result with its name, member count and logo, and exactly one action
 * button: Join, Apply, Pending or Full. The joinAvailability field records which button is
 * showing, so click handling can read it. SetPending is public so a row can switch to Pending
 * after an application without a full reinit.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhouseSearchResultEntry : MonoBehaviour
{
    [Header("Buttons")]
    public UIButton joinButton;
    public UIButton applyButton;
    public UIButton fullButton;
    public UIButton pendingButton;

    [Header("Labels")]
    public UILabel clubhouseName;
    public UILabel memberCount;

    [Header("Textures")] 
    public TeamLogoTexture teamLogo;

    public ClubhouseResult Clubhouse { get; private set; }
    public ClubhouseJoinAvailability joinAvailability;
    
    public enum ClubhouseJoinAvailability
    {
        Join,
        Apply,
        Pending,
        Full
    }

    public void Init(ClubhouseResult clubhouse, List<long> pendingClubhouseIds)
    {
        Clubhouse = clubhouse;
        SetLabels();
        SetButtons(pendingClubhouseIds);
        teamLogo.sku = clubhouse.logoSku;
    }

    public void SetPending()
    {
        fullButton.gameObject.SetActive(false);
        joinButton.gameObject.SetActive(false);
        applyButton.gameObject.SetActive(false);
        pendingButton.gameObject.SetActive(true);
        joinAvailability = ClubhouseJoinAvailability.Pending;
    }

    private void SetLabels()
    {
        clubhouseName.text = Clubhouse.name;
        memberCount.text = ClubhouseLogic.ClubhouseMemberCountAsString(Clubhouse);
    }

    /// <summary>
    /// Pending wins over Full, and Full wins over Join or Apply. For example, a full clubhouse the
    /// player has already applied to shows Pending.
    /// </summary>
    private void SetButtons(List<long> pendingClubhouseIds)
    {
        if (pendingClubhouseIds.Contains(Clubhouse.id))
        {
            SetPending();
        }
        else if (ClubhouseLogic.IsAtMaximumMemberCount(Clubhouse))
        {
            SetFull();
        }
        else
        {
            SetJoinOrApply();
        }
    }

    /// <summary>
    /// A private clubhouse needs an application, and any other access type can be joined directly.
    /// </summary>
    private void SetJoinOrApply()
    {
        applyButton.gameObject.SetActive(false);
        fullButton.gameObject.SetActive(false);
        var isPrivate = Clubhouse.accessType == ClubhouseAccessType.Private;
        applyButton.gameObject.SetActive(isPrivate);
        joinButton.gameObject.SetActive(!isPrivate);
        joinAvailability = isPrivate ? ClubhouseJoinAvailability.Apply : ClubhouseJoinAvailability.Join;
    }

    private void SetFull()
    {
        applyButton.gameObject.SetActive(false);
        joinButton.gameObject.SetActive(false);
        pendingButton.gameObject.SetActive(false);
        fullButton.gameObject.SetActive(true);
        joinAvailability = ClubhouseJoinAvailability.Full;
    }
}
