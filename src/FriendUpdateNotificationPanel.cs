/*
 * Shows a pop-up for each friend in turn, with the team name, city and logo and a message that
 * depends on whether the friendship is accepted or pending. PlayNotificationSequence waits for
 * initialDelay, runs NewFriendMessage for each friend one after another for congratsMessageTime
 * each, then plays the hide group and waits hideMessageTime. With an empty list, only the delay
 * and the hide step run.
 */
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

/// <summary>
/// Displays a pop-up Message when a new friend is made or a new outgoing friend request is found.
/// </summary>
public class FriendUpdateNotificationPanel : BasePanel {
    #region Variables
    /// <summary>
    /// Heading and message text pairs, one for accepted friendships and one for pending ones.
    /// </summary>
    const string addedCongrats = "CONGRATULATIONS!";
    const string pendingCongrats = "YOU HAVE A NEW FRIEND REQUEST!";
    const string addedUpdate = "IS NOW YOUR FRIEND";
    const string pendingUpdate = "HAS REQUESTED TO BE YOUR FRIEND";

    public UILabel teamNameLabel;
    public UILabel teamCityLabel;
    public TeamLogoTexture teamLogoTexture;
    public UILabel congratsLabel;
    public UILabel updateLabel;

    [Header("Animation")]
    public UIPlayTween playTween;
    public int showCongratsMessageTweenGroup = 601;
    public int hideCongratsMessageTweenGroup = 602;
    public float initialDelay = 0.5f;
    public float congratsMessageTime = 4f;
    public float hideMessageTime = 0.5f;

    #endregion

    public static FriendUpdateNotificationPanel Create() {
        FriendUpdateNotificationPanel panel = PanelHelper.Create<FriendUpdateNotificationPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public IEnumerator PlayNotificationSequence(List<FriendResult> friends) {
        yield return new WaitForSeconds(initialDelay);
        foreach (FriendResult friend in friends) {
            // Yielding on each inner coroutine keeps the messages one after another instead of
            // overlapping.
            yield return StartCoroutine(NewFriendMessage(friend));
        }

        PlayTween(hideCongratsMessageTweenGroup, gameObject);
        yield return new WaitForSeconds(hideMessageTime);
    }

    private IEnumerator NewFriendMessage(FriendResult newFriendTeam) {
        PopulateTeamInfo(newFriendTeam);
        SetUpdateText(newFriendTeam);
        // The show group is played again for every friend, after the labels have been replaced
        // with the new friend's details.
        PlayTween(showCongratsMessageTweenGroup, gameObject);

        yield return new WaitForSeconds(congratsMessageTime);
    }

    private void PopulateTeamInfo(FriendResult newFriendTeam) {
        teamNameLabel.text = newFriendTeam.name;
        teamCityLabel.text = newFriendTeam.location;
        teamLogoTexture.sku = newFriendTeam.logoSku;
    }

    private void SetUpdateText(FriendResult friend) {
        // Any state other than accepted or pending logs an error and leaves the text from the
        // previous message in place.
        if (friend.friendshipState == FriendshipState.Accepted) {
            congratsLabel.text = addedCongrats;
            updateLabel.text = addedUpdate;
        }
        else if (friend.friendshipState == FriendshipState.Pending) {
            congratsLabel.text = pendingCongrats;
            updateLabel.text = pendingUpdate;
        }
        else {
            Debug.LogError("Unexpected result");
        }
    }

    private void PlayTween(int group, GameObject target) {
        playTween.tweenGroup = group;
        playTween.tweenTarget = target;
        playTween.Play(true);
    }
}
