/*
 * Holds a UI button, the friend it targets and the friendship action it stands for; friend list
 * rows assign the friend.
 */
using Baseball.DAO.Results;

using UnityEngine;


public class FriendshipStateUpdateButton : MonoBehaviour
{
    public enum ActionType
    {
        None,
        AcceptRequest,
        DenyRequest,
        CancelRequest,
        Remove,
        Block
    }

    public UIButton button;
    public FriendResult friend;
    public ActionType actionType;
}
