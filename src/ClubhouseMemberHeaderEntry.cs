/*
 * Shows the clubhouse's member count text in the roster header.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhouseMemberHeaderEntry : MonoBehaviour
{
    [Header("Labels")]
    public UILabel memberCount;

    public void Init(ClubhouseResult clubhouse)
    {
        SetMemberCount(clubhouse);
    }

    private void SetMemberCount(ClubhouseResult clubhouse)
    {
        memberCount.text = ClubhouseLogic.ClubhouseMemberCountAsString(clubhouse);
    }
}
