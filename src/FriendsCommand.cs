/*
 * Runs the friends shell with three tabs: friend list, referral bonus and add friends. It fetches
 * friend data, exits if none is available, picks a starting tab, then loops on the tab toggles.
 * Each tab is a child command kept in activeCommand, and opening a tab exits the current child
 * first. needFriendDataRefresh controls whether a list switch refetches friend data.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;

using Baseball.DAO.Results;

public class FriendsCommand : TypedBaseCommand<FriendsCommand> {
    FriendShellPanel friendShellPanel;
    MenuNavCommand.NavHandle navHandle;
    
    /// <summary>
    /// Tab coroutines are started without waiting, so the click loop keeps taking toggles while a
    /// child runs; a second click on the active tab returns early after a type check.
    /// </summary>
    BaseCommand activeCommand;

    bool needFriendDataRefresh = true;      // refresh on command start
    bool showFriendNotifications = true;    // show in initial friend list

    public FriendsCommand() : base() {
    }

    protected override void OnRun() {
        CreateHandle();
        CreatePanel();

        StartCoroutine( MainLoop() );
    }

    private IEnumerator MainLoop() {
        yield return StartCoroutine( GetFriendList() );
        // Without friend data there is nothing to show, so the whole screen exits.
        if (FriendLogic.Friends == null){
            Exit();
            yield break;
        }
                     
        ChooseStartBranch();  

        ClickListener click = friendShellPanel.CreateClickListener();
        while (true) {
            yield return StartCoroutine(click);

            GameObject clickTarget = click.Pop();
            // A toggle counts only when the click leaves it on.
            if (clickTarget == friendShellPanel.friendListToggle.gameObject && friendShellPanel.friendListToggle.value) {
                StartCoroutine(FriendsList());
            }
            else if (clickTarget == friendShellPanel.referBonusToggle.gameObject && friendShellPanel.referBonusToggle.value) {
                StartCoroutine(ReferBonus(0));
            }
            else if (clickTarget == friendShellPanel.addFriendsToggle.gameObject && friendShellPanel.addFriendsToggle.value) {
                StartCoroutine(AddFriends());
            }
        }
    }

    // determines which tab to start on
    private void ChooseStartBranch() {
        if (ApplicationSession.Instance.friendCollectAvailable) {
            UserResult userData = ApplicationSession.Instance.activeUser.userResult;
            // Rewards are capped by the settings. For example, 7 referrals completed with a cap of
            // 5 gives 5, and with 3 collected gives 2 new friends; if no rewards are left, it
            // gives 0.
            int totalRewards = Mathf.Min(userData.referralsCompleted, FriendLogic.FriendSettings.referralRewardCap);
            int newFriends = (!FriendLogic.HasRewardsLeft) ? 0 : totalRewards - userData.referralsCollected;

            StartCoroutine(ReferBonus(newFriends));
            friendShellPanel.referBonusToggle.value = true;
        }
        else if (FriendLogic.Friends.Count <= 1) {
            StartCoroutine(AddFriends());
        }
        else {
            StartCoroutine(FriendsList());
        }
    }

    /// <summary>
    /// The flag is cleared only after a successful fetch, so a failed fetch is retried on the next
    /// switch to the list.
    /// </summary>
    private IEnumerator GetFriendList() {
        if (!needFriendDataRefresh) {
            yield break;
        }

        GetFriendsDataRequest friendsRequest = new GetFriendsDataRequest();

        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, friendsRequest, "Getting Friend List");
        yield return( StartCoroutine( erc.RunAndWait() ) );
        erc.Destroy();
        
        if( erc.result != ExecuteRequestCommand.Result.Success ) {
            yield break;
        }

        UserLogic.HandleFriendsData(friendsRequest.response.result);

        needFriendDataRefresh = false;
    }

    private IEnumerator FriendsList() {
        if (activeCommand is FriendsListCommand) {
            yield break;
        }

        if (activeCommand is FriendsAddCommand) {
            // Carries the add tab's refresh request over before exiting it, and clears it there so
            // it is not counted twice.
            FriendsAddCommand fac = activeCommand as FriendsAddCommand;
            needFriendDataRefresh = needFriendDataRefresh || fac.NeedFriendListRefresh;
            fac.NeedFriendListRefresh = false;
        }

        if (activeCommand != null) {
            activeCommand.Exit();
        }
        
        friendShellPanel.friendListToggle.value = true;

        yield return StartCoroutine( GetFriendList() );                     // get friend list each time we switch back or on first run
        // A selected friend means the user came back from friend details, so notifications are
        // suppressed and the header is shown.
        if (FriendLogic.CurrentlySelectedFriend != null) {                  // override when coming back from friend details
            showFriendNotifications = false;
            friendShellPanel.ShowHeader(true);
        }

        FriendsListCommand flc = FriendsListCommand.Create(this, showFriendNotifications, friendShellPanel);
        activeCommand = flc;
        // Notifications appear only on the first list shown in this session of the screen.
        showFriendNotifications = false;
        
        yield return StartCoroutine(flc.RunAndWait());
        flc.Destroy();

        // The list's invite result switches to the add tab.
        if (flc.Result == FriendsListCommand.CommandResult.Invite) {
            StartCoroutine(AddFriends());
        }
    }

    private IEnumerator ReferBonus(int newFriends) {
        if (activeCommand is FriendsReferBonusCommand) {
            yield break;
        }

        friendShellPanel.referBonusToggle.value = true;
        
        if (activeCommand != null) {
            activeCommand.Exit();
        }

        FriendsReferBonusCommand frbc = FriendsReferBonusCommand.Create(this, newFriends, friendShellPanel);
        activeCommand = frbc;

        yield return StartCoroutine(frbc.RunAndWait());
        frbc.Destroy();

        // After a bonus with new friends, the list opens so they can be seen.
        if (newFriends > 0) {
            StartCoroutine(FriendsList());
        }
    }

    private IEnumerator AddFriends() {
        if (activeCommand is FriendsAddCommand) {
            yield break;
        }

        if (activeCommand != null) {
            activeCommand.Exit();
        }                                

        friendShellPanel.addFriendsToggle.value = true;

        FriendsAddCommand fac = FriendsAddCommand.Create(this, friendShellPanel);
        activeCommand = fac;
        yield return StartCoroutine(fac.RunAndWait());
        fac.Destroy();

        // Merged here too, for the case where the add tab ends by itself rather than through a
        // list switch.
        needFriendDataRefresh = needFriendDataRefresh || fac.NeedFriendListRefresh;
        if (fac.Result == FriendsAddCommand.CommandResult.Rewards) {
            StartCoroutine(ReferBonus(0));
        }

    }

    /// <summary>
    /// Exits the child first so its own exit steps run before the shell exits.
    /// </summary>
    private void OnBackButton() {
        if (activeCommand != null) {
            activeCommand.Exit();
        }

        Exit();
    }

    private void CreatePanel() {
        friendShellPanel = FriendShellPanel.Create();
        friendShellPanel.Init();

        // The header starts hidden only when newly added friends exist, leaving room for their
        // notifications.
        if (!FriendLogic.HasAnyNewlyAddedFriends) {
            friendShellPanel.ShowHeader(true);
        }

        // When returning from friend details, the shell stays hidden until the list view shows
        // again.
        if (FriendLogic.CurrentlySelectedFriend != null) {
            friendShellPanel.Hide(true);
        }
    }

    private void CreateHandle() {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        // The back-only template is applied after onBack is set, then the streak timer template is
        // added on top.
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnExit() {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    /// <summary>
    /// The child and the shell panel are destroyed here, after OnExit has removed the nav handle.
    /// </summary>
    protected override void OnDestroy() {
        if (activeCommand != null) {
            activeCommand.Destroy();
        }

        if( friendShellPanel != null ) {
            friendShellPanel.Destroy();
        }
    }
}
