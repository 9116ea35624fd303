/*
 * Shows the referral bonus panel at the user's collected milestone. When newFriends is positive,
 * it also animates referral progress, waits for a click to collect, claims the rewards, animates
 * tier progress and then exits. Progress uses the completed referral count, capped by the reward
 * cap in the friend settings, after the friend list has been fetched again. Collecting runs pack
 * opening for any returned item container, then stores the returned user, items and balance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO;
using UnityEngine;

public class FriendsReferBonusCommand : TypedBaseCommand<FriendsReferBonusCommand> {

	MenuNavCommand.NavHandle navHandle;
	FriendReferBonusPanel friendReferBonusPanel;
	FriendShellPanel friendShellPanel;
    int newFriends;

    public static FriendsReferBonusCommand Create(BaseCommand parent, int newFriends, FriendShellPanel shellPanel) {
		var command = Create(parent);
		command.newFriends = newFriends;
        command.friendShellPanel = shellPanel;
		return command;
	}

	protected override void OnRun() {
		CreatePanel();
        // With zero or fewer new friends no coroutine starts, so the panel stays up and this
        // command never calls Exit itself.
        if(newFriends > 0) {
            StartCoroutine(ProgressAnimation());
        }
	}

	IEnumerator ProgressAnimation() {
        CreateHandle();
        yield return StartCoroutine(GetFriendList());

        var friends = FriendLogic.Friends;
        // If FriendLogic.Friends is null after the fetch, the handle is removed, the header is
        // shown and the coroutine stops without exiting.
        if(friends == null) {
            DestroyHandle();
            friendShellPanel.ShowHeader(true);
            yield break;
        }

        // For example, 7 completed referrals with a cap of 5 animate to 5; 3 completed with the
        // same cap animate to 3.
        int newReferralCount = Mathf.Min(UserLogic.CurrentUserResult.referralsCompleted, FriendLogic.FriendSettings.referralRewardCap);

        yield return StartCoroutine(friendReferBonusPanel.AnimateFriendCountProgress(newReferralCount));

		friendReferBonusPanel.AnimateCollectButton(true);

        var click = friendReferBonusPanel.CreateClickListener();
		// Any click the panel's listener reports continues to collection.
		yield return StartCoroutine(click);

		friendReferBonusPanel.AnimateCollectButton(false);

        yield return StartCoroutine(CollectRewards());

        friendReferBonusPanel.AnimateTierProgress(GetTier(newReferralCount));
        
        DestroyHandle();
		Exit();
	}

    IEnumerator CollectRewards() {
        var command = new CollectReferralRewardsRequest();
        var erc = ExecuteRequestCommand.Create(this, command, "Collecting friend referral rewards");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        // On failure nothing is collected or stored, but ProgressAnimation still goes on to the
        // tier animation and Exit.
        if(erc.result != ExecuteRequestCommand.Result.Success) {
            yield break;
        }
        
        friendShellPanel.Hide(true);
        friendReferBonusPanel.Hide(true);

        if(command.response.result.itemContainer != null) {
            var packOpeningCommand = PackOpeningCommand.Create(this, command.response.result.itemContainer, true, null);
            yield return StartCoroutine(packOpeningCommand.RunAndWait ());
            packOpeningCommand.Destroy();
        }
        
		// The stored user is replaced and the collect-available flag is cleared before items and
		// balance are applied.
		ApplicationSession.Instance.activeUser.userResult = command.response.result.user;
		ApplicationSession.Instance.friendCollectAvailable = false;
        UserLogic.HandleItemContainer(command.response.result.itemContainer);
        UserLogic.BalanceUpdate(command.response.result.balance);

        friendShellPanel.Hide(false);
        friendReferBonusPanel.Hide(false);
    }

	void CreatePanel() {
		var currentMilestone = ApplicationSession.Instance.activeUser.userResult.referralsCollected;

		friendReferBonusPanel = FriendReferBonusPanel.Create();
        friendReferBonusPanel.Init(currentMilestone, GetTier(currentMilestone), ApplicationSession.Instance.settings.friendSettings.referralRewardMilestones);
	}

	/// <summary>
	/// Walks the milestone keys from last to first, in the order the Keys collection yields them,
	/// parsing each as an int. It stops at the first key that is at most friendCount, so the result
	/// is the index of the last key above friendCount that was visited, or the last index if none
	/// is above. For keys "1","3","5": a count of 4 gives 2, a count of 0 gives 0, and a count of 6
	/// gives 2. With no keys the result is -1.
	/// </summary>
	int GetTier(int friendCount) {
        var keys = ApplicationSession.Instance.settings.friendSettings.referralRewardMilestones.Keys.ToList();
		int tier = keys.Count-1;
        for(int i = tier; i >= 0; i--)
        {
            if(int.Parse(keys[i]) <= friendCount) { break; }
            tier = i;
        }

		return tier;
	}

    IEnumerator GetFriendList() {
        var friendsRequest = new GetFriendsDataRequest();

        var erc = ExecuteRequestCommand.Create(this, friendsRequest, "Getting Friend List");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if(erc.result != ExecuteRequestCommand.Result.Success) {
            yield break;
        }

        UserLogic.HandleFriendsData(friendsRequest.response.result);
    }
		
	void CreateHandle() {
		navHandle = new MenuNavCommand.NavHandle();
		navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	void DestroyHandle() {
		MenuNavCommand.Instance.DestroyHandle(navHandle);
	}

    protected override void OnDestroy() { 
        if (friendReferBonusPanel != null)
            friendReferBonusPanel.Destroy(); 
    }
}
