/*
 * Holds a UI button and the FriendResult it acts on, assigned by the accepted-friend row.
 */
using Baseball.DAO.Results;

using UnityEngine;


public class FriendViewButton : MonoBehaviour
{
    public UIButton button;
    public FriendResult friend;
}
