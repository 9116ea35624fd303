/*
 * Shows newly added friends one after another: it sorts the list given to Create by friendship
 * state, plays the panel's notification sequence, then destroys the panel. List.Sort reorders the
 * caller's list in place, since only the reference is stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Baseball.DAO.Results;
using UnityEngine;

public class FriendUpdateNotificationCommand : TypedBaseCommand<FriendUpdateNotificationCommand> {
    private List<FriendResult> addedFriends;

    /// <summary>
    /// Multiplier that flips the direction of CompareByFriendshipState.
    /// </summary>
    int sortMultiplier = -1;

    public FriendUpdateNotificationCommand() : base() {
        
    }

    public static FriendUpdateNotificationCommand Create( BaseCommand parent, List<FriendResult> addedFriends ) {
        FriendUpdateNotificationCommand friendUpdateNotification = Create<FriendUpdateNotificationCommand>( parent );
        friendUpdateNotification.addedFriends = addedFriends;
        return friendUpdateNotification;
    }

    protected override IEnumerator RunInternal() {
        addedFriends.Sort( CompareByFriendshipState );

        FriendUpdateNotificationPanel notifPanel = FriendUpdateNotificationPanel.Create();
        yield return( StartCoroutine( notifPanel.PlayNotificationSequence( addedFriends ) ) );

        notifPanel.Destroy();
    }

    /// <summary>
    /// y minus x gives descending order, and multiplying by -1 makes it ascending. For example, x
    /// state 1 and y state 3 give 3-1=2, then -2, so x sorts first.
    /// </summary>
    private int CompareByFriendshipState( FriendResult x, FriendResult y ) {
        int value = (int)y.friendshipState - (int)x.friendshipState;
        return value *= sortMultiplier;
    }
}
