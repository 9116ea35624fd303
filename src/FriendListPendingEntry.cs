/*
 * Row for a pending friend request. The PendingType shows either the incoming button group or the
 * outgoing button group. All four action buttons receive the friend, and then the base class fills
 * in the name and logo.
 */
using Baseball.DAO.Results;

using UnityEngine;


public class FriendListPendingEntry : FriendListEntry
{
    public enum PendingType
    {
        Incoming,
        Outgoing
    }

    [Header("ButtonLinks")]
    public FriendshipStateUpdateButton acceptButton;
    public FriendshipStateUpdateButton denyButton;
    public FriendshipStateUpdateButton cancelButton;
    public FriendshipStateUpdateButton blockButton;

    [Header("Buttons")]
    public GameObject incomingButtons;
    public GameObject outgoingButtons;

    /// <summary>
    /// This is an overload, not an override; calling the one-argument InitFriend skips the button
    /// setup.
    /// </summary>
    public void InitFriend(FriendResult friend, PendingType pendingType)
    {
        SetActiveButtonSection(pendingType);
        // All four buttons are linked even though only one group is visible.
        LinkButtons(friend);

        base.InitFriend(friend);
    }

    private void SetActiveButtonSection(PendingType pendingType)
    {
        incomingButtons.SetActive(pendingType == PendingType.Incoming);
        outgoingButtons.SetActive(pendingType == PendingType.Outgoing);
    }

    private void LinkButtons(FriendResult friend)
    {
        acceptButton.friend = friend;
        denyButton.friend = friend;
        cancelButton.friend = friend;
        blockButton.friend = friend;
    }

}
