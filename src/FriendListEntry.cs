/*
 * Base row for friend list entries. InitFriend stores the FriendResult and sets the team logo sku
 * and name; subclasses call it after their own setup.
 */
using Baseball.DAO.Results;

using UnityEngine;


public class FriendListEntry : MonoBehaviour
{
    [Header("Bottom Locator")]
    public GameObject bottomLocator;

    [Header("Basic Team Info")]
    public UILabel teamNameFriend;
    public GameObject teamInfoButton;
    public TeamLogoTexture teamLogo;

    public FriendResult Friend;

    public virtual void InitFriend(FriendResult friend)
    {
        Friend = friend;
        SetBasicTeamInfo(friend);
    }

    private void SetBasicTeamInfo(FriendResult friend)
    {
        teamLogo.sku = friend.logoSku;
        teamNameFriend.text = friend.name;
    }
}
