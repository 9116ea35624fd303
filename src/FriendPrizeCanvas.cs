/*
 * Menu canvas that describes the next friend-referral reward. Init records the index and deep link
 * and wires up the canvas button. SetPrize looks up the milestone item by key and fills the
 * labels.
 */
using System;

using Baseball.DAO.Results;

using UnityEngine;

using TORRIFEN.Extensions;


public class FriendPrizeCanvas : MenuCanvas
{
    public UILabel inviteNumber;
    public UILabel packType;
    public UILabel quantity;
    public UILabel inviteToGet;
    public GameObject quantitySection;
    public RewardTexture packTexture;

    public override void Init(int index, DeepLink deepLink = null, string assetUrl = "")
    {
        Index = index;
        this.deepLink = deepLink;
        canvasButton.menuCanvas = this;
    }

    public void SetPrize(string nextRewardKey)
    {
        ItemResult itemResult = ApplicationSession.Instance.settings.friendSettings.referralRewardMilestones
            [nextRewardKey];
        // A null item logs an error and leaves every label unchanged.
        if (itemResult == null)
        {
            Debug.LogError("NO ITEMRESULT");
        }
        else
        {
            // The key must parse as an integer, because int.Parse throws on anything else.
            inviteNumber.text = FriendLogic.NextAcceptedFriendRewardAt(int.Parse(nextRewardKey)).ToString();
            packType.text = itemResult.displayName;
            packTexture.SetItemResult(itemResult);
            // A quantity above 1 appends " " plus the number; for example, 3 appends " 3".
            // Otherwise the quantity section is hidden and " A" is appended. Each call appends
            // again to the current label text.
            if (itemResult.quantity > 1)
            {
                quantity.text = itemResult.quantity.ToString();
                inviteToGet.text = inviteToGet.text.Insert(inviteToGet.text.Length, " " +
                    itemResult.quantity.ToString());
            }
            else
            {
                quantitySection.SetActive(false);
                inviteToGet.text = inviteToGet.text.Insert(inviteToGet.text.Length, " A");
            }
        }
    }
}
