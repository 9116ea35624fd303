/*
 * Runs the screen of actions for one friend. It loads the friend's chat feed, builds the panel,
 * and may show a first-time tutorial. It then sets up a back-only nav bar and loops forever,
 * handing each click to a handler chosen by the clicked object's name. The friend record and
 * chatMessages are shared state: RefreshFriend replaces both after a reward collect or when the
 * panel's timer fires. The loop ends only through Exit, which is called by the back button or by a
 * successful friendship update. OnExit then detaches input and the nav handle, and OnDestroy
 * removes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using UnityEngine;

public class FriendActionsCommand : TypedBaseCommand<FriendActionsCommand> {
    private FriendResult friend;
    private FriendActionsPanel friendActionsPanel;
    private ClickListener clickListener;

    private List<FriendFeedMessageResult> chatMessages = new List<FriendFeedMessageResult>();

    private static Dictionary<string, int> ast;

    // Friendly game personal stats data
    private GameTeam currentGameFriendTeam;
    /// <summary>
    /// Both teams are filled lazily by SetCurrentGameTeams on the first game-details view and are
    /// reused on later views; nothing in this class clears them, including RefreshFriend.
    /// </summary>
    private GameTeam currentGameUserTeam;

    private MenuNavCommand.NavHandle navHandle;

    /// <summary>
    /// The balance from a reward collect is held here while its animation plays, so OnBackButton
    /// can still apply it if the user leaves before the animation finishes.
    /// </summary>
    private BalanceResult collectFriendlyGameRewardsBalance;
    /// <summary>
    /// True only between a successful collect request and the end of its reward animation in
    /// CollectFriendlyGameRewards.
    /// </summary>
    private bool hasRewardsToCollect;

    public FriendActionsCommand() : base() {
        
    }
    
    /// <summary>
    /// Must be given the friend before running, since RunInternal reads friend.teamId as its first
    /// step.
    /// </summary>
    public static FriendActionsCommand Create( BaseCommand parent, FriendResult friend ) {
        FriendActionsCommand friendActions = Create<FriendActionsCommand>( parent );
        friendActions.friend = friend;
        return friendActions;
    }

    /// <summary>
    /// Passed to the panel as its timer callback; it starts a refresh alongside the click loop, not
    /// through it.
    /// </summary>
    private void OnTimerExpired() {
        StartCoroutine(RefreshFriend());
    }

    protected override IEnumerator RunInternal(){
        // Chat is fetched before the panel exists so Init receives it; if the request fails,
        // chatMessages stays the empty list from its initializer.
        yield return StartCoroutine( GetChatMessages() );

        CreatePanel();

        if( FriendLogic.ShouldShowFriendActionsFTE ) {
            yield return StartCoroutine( ShowFTE() );
        }

        CreateHandle();

        AttachPanelInputs();

        // Kept in a field so RefreshFriend can disable and re-enable every button while it
        // reloads.
        clickListener = friendActionsPanel.CreateClickListener();
        while( true ) {
            yield return StartCoroutine( clickListener );
		
            GameObject clickTarget = clickListener.Pop();
            // Unmatched names fall to CheckForFriendActions, which ignores any object that has no
            // FriendshipStateUpdateButton.
            switch( clickTarget.name ) {
            case "ButtonChallenge":
                yield return StartCoroutine(CheckForFriendsGame(clickTarget));
                break;
            case "ButtonChat":
                // Chat input is only opened here; sending happens through the onSubmit hook added
                // in AttachPanelInputs, not through this loop.
                friendActionsPanel.StartChatInput();
                break;
            case "ButtonGameDetails":
                yield return StartCoroutine(ShowGameDetails());
                break;
            case "TeamInfoClick":
                yield return StartCoroutine(ShowTeamInfo());
                break;
            default:
                yield return StartCoroutine(CheckForFriendActions(clickTarget));
                break;
                
            }
        }
    }

    private IEnumerator GetChatMessages() {
        GetFriendFeedRequest feedRequest = new GetFriendFeedRequest();
        feedRequest.args.teamId = friend.teamId;

        var erc = ExecuteRequestCommand.Create(this, feedRequest, "Getting chat messages");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        // On failure nothing is stored and messages are not acknowledged, so the unread flag stays
        // set.
        if(erc.result != ExecuteRequestCommand.Result.Success) {
            yield break;
        }

        chatMessages = feedRequest.response.result.feedMessages;

        AcknowledgeReadMessages();
    }

    /// <summary>
    /// Clears the flag on the held record, writes the record back through
    /// FriendLogic.UpdateSessionFriend, then has FriendLogic recompute the overall unread state.
    /// </summary>
    private void AcknowledgeReadMessages() {
        friend.hasUnreadMessages = false;
        FriendLogic.UpdateSessionFriend(friend);
        FriendLogic.UpdateHasUnreadMessages();
    }

    private void CreatePanel() {
        friendActionsPanel = FriendActionsPanel.Create();
        friendActionsPanel.Init(friend, chatMessages, OnTimerExpired);
    }

    /// <summary>
    /// The tutorial runs after the panel exists but before the nav handle and click listener are
    /// created; it is marked seen only once its coroutine completes.
    /// </summary>
    private IEnumerator ShowFTE() {
        FriendActionsFTEPanel ftePanel = FriendActionsFTEPanel.Create();
        yield return StartCoroutine(ftePanel.ShowFTE());
        FriendLogic.UpdateFriendActionsFTE();
        ftePanel.Destroy();
    }

    private void CreateHandle() {
        // Back-only template with soft currency shown and enabled; back routes to OnBackButton and
        // the handle is tagged with this object's name.
        navHandle = MenuNavCommand.TemplateAllowBackOnly(new MenuNavCommand.NavHandle());
        navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.Soft;
        navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.Soft;
        navHandle.onBack = OnBackButton;
        navHandle.creator = gameObject.name;

        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    /// <summary>
    /// A challenge deep-links away without waiting; otherwise the button collects rewards and the
    /// loop waits for the animation.
    /// </summary>
    private IEnumerator CheckForFriendsGame(GameObject clickTarget) {
        if(ChallengeOrAcceptAChallenge()) {
            PlayFriendlyGame();
        }
        else {
            yield return StartCoroutine(CollectFriendlyGameRewards(clickTarget));

        }
    }

    /// <summary>
    /// Returns true when there is no game or its state is neither Collect nor Expired. For example,
    /// state Collect gives false, so the challenge button collects rewards instead.
    /// </summary>
    private bool ChallengeOrAcceptAChallenge() {
        if(friend.friendlyGame == null) {
            return true;
        }

        return (friend.friendlyGame.state != FriendlyGameClientState.Collect && friend.friendlyGame.state != FriendlyGameClientState.Expired);
    }

    private void PlayFriendlyGame() {
        // Control passes to the application's deep-link flow; this command keeps running
        // underneath.
        PlayFriendlyGameDeepLink playGameDeepLink = new PlayFriendlyGameDeepLink(friend);
        ApplicationCommand.instance.MenuDeeplinkInterject(playGameDeepLink);
    }

    private IEnumerator CollectFriendlyGameRewards(GameObject clickTarget) {
        CollectFriendlyGameRewardRequest collectRewardsRequest = new CollectFriendlyGameRewardRequest();
        collectRewardsRequest.args.friendTeamId = friend.teamId;

        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, collectRewardsRequest, "Collecting Friendly Game Rewards");
        yield return (StartCoroutine(erc.RunAndWait()));
        erc.Destroy();

        if( erc.result != ExecuteRequestCommand.Result.Success ) {
            yield break;
        }

        // An empty object placed at the clicked button, used as the starting point for the reward
        // animation.
        GameObject FriendActionsRewards = new GameObject();

        FriendActionsRewards.transform.position = clickTarget.transform.position;

        FriendLogic.HandleCollectGameRewards(collectRewardsRequest.response.result);

        // The balance is stashed and the flag set before the animation starts, so a back press
        // during it still applies the balance.
        collectFriendlyGameRewardsBalance = collectRewardsRequest.response.result.balance;
        hasRewardsToCollect = true;

        // Not awaited: the friend reload runs while the reward animation plays, with buttons
        // disabled until the reload ends.
        StartCoroutine(RefreshFriend());

        // Only the quantity of the first display item is passed to the animation.
        yield return StartCoroutine(friendActionsPanel.CollectReward(FriendActionsRewards, collectRewardsRequest.response.result.rewards.displayItems[0].quantity));
        UserLogic.BalanceUpdate(collectRewardsRequest.response.result.balance);

        hasRewardsToCollect = false;
    }


    //Get the friend list and update the current friend with new data.
    private IEnumerator RefreshFriend() {
        // Uses the clickListener field, which RunInternal sets only after the tutorial step.
        clickListener.EnableAllButtons(false);

        // The id is captured first because the friend reference is replaced with the matching
        // record from the freshly loaded list.
        long friendTeamId = friend.teamId;
        yield return StartCoroutine(GetFriendList());
        friend = FriendLogic.GetFriendWithTeamId(friendTeamId);

        yield return StartCoroutine(GetChatMessages());

        // Re-initializing with the same timer callback lets the timer drive later refreshes.
        friendActionsPanel.Init(friend, chatMessages, OnTimerExpired);
        clickListener.EnableAllButtons(true);
        // FriendsCommand reads this when it restarts, to hide its shell panel and show the list
        // header.
        FriendLogic.CurrentlySelectedFriend = friend;
    }

    /// <summary>
    /// Expects friend.friendlyGame to be set; it logs and returns without changing the screen if
    /// either team is missing.
    /// </summary>
    private IEnumerator ShowGameDetails() {
        if(friend.friendlyGame.homeTeam == null || friend.friendlyGame.awayTeam == null) {
            Debug.LogError("No GameTeam data for current friendly game exists!");
            yield break;
        }

        friendActionsPanel.Hide(true);

        var detailsPanel = EndOfGameDetailsPanel.Create();
        var headerPanel = EndOfGameScoreHeaderPanel.Create();

        if(currentGameFriendTeam == null || currentGameUserTeam == null) {
            SetCurrentGameTeams();
        }

        detailsPanel.Init(currentGameUserTeam, currentGameFriendTeam);
        headerPanel.Init(friend.friendlyGame);

        ClickListener click = detailsPanel.CreateClicklistener();
        click.backButtonTarget = detailsPanel.closeButton.gameObject;

        // All nav is hidden while the details are open and restored to back-only on close, reusing
        // the same handle.
        navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);

        while(true) {
            yield return StartCoroutine(click);
            var clickTarget = click.Pop();
            // Both checks point at the close button, since backButtonTarget was set to it above;
            // any other click keeps the details open.
            if(clickTarget == detailsPanel.closeButton.gameObject || clickTarget == click.backButtonTarget) {
                detailsPanel.Destroy();
                headerPanel.Destroy();

                navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
                MenuNavCommand.Instance.UpdateHandle(navHandle);

                friendActionsPanel.Hide(false);
                yield break;
            }
        }
    }

    /// <summary>
    /// Chooses sides by team id: if the home team's id equals friend.teamId, the friend is home and
    /// the user away; otherwise they are swapped.
    /// </summary>
    private void SetCurrentGameTeams() {
        if(friend.friendlyGame == null) {
            Debug.LogError("No current friendly game exists!");
            return;
        }

        if(friend.friendlyGame.homeTeam.teamId == friend.teamId) {
            currentGameFriendTeam = friend.friendlyGame.homeTeam;
            currentGameUserTeam = friend.friendlyGame.awayTeam;
        }
        else {
            currentGameFriendTeam = friend.friendlyGame.awayTeam;
            currentGameUserTeam = friend.friendlyGame.homeTeam;
        }
    }

    /// <summary>
    /// The main panel is hidden while the opponent command runs, with clubhouse viewing allowed,
    /// and shown again once it finishes.
    /// </summary>
    private IEnumerator ShowTeamInfo() {
        friendActionsPanel.Hide(true);

        OpponentTeamCommand opponentTeamCommand = OpponentTeamCommand.Create(this, friend.teamId, OpponentTeamCommand.PermissionFlags.CanViewClubhouse);
        yield return (StartCoroutine(opponentTeamCommand.RunAndWait()));
        opponentTeamCommand.Destroy();

        friendActionsPanel.Hide(false);
    }

    private IEnumerator CheckForFriendActions(GameObject button){
        FriendshipStateUpdateButton updateButton = button.GetComponent<FriendshipStateUpdateButton>();
        if(updateButton == null) {
            yield break;
        }

        yield return StartCoroutine(UpdateFriendshipState(updateButton.actionType));
    }

    //All Updating Friendship State requests are handled in this command because the actions all pretty much occur the same time.
    private IEnumerator UpdateFriendshipState(FriendshipStateUpdateButton.ActionType requestType) {
        FriendshipStateUpdateCommand friendshipCommand = FriendshipStateUpdateCommand.Create(this, requestType, friend);
        yield return (StartCoroutine(friendshipCommand.RunAndWait()));
        friendshipCommand.Destroy();

        // A successful friendship change ends this screen; a failure leaves it open.
        if(friendshipCommand.result == FriendshipStateUpdateCommand.Result.Success){
            Exit();
        }
    }

    /// <summary>
    /// On success the list goes into session state through UserLogic.HandleFriendsData; on failure
    /// the earlier data stays.
    /// </summary>
    private IEnumerator GetFriendList() {
        GetFriendsDataRequest friendsRequest = new GetFriendsDataRequest();

        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, friendsRequest, "Getting Friend List");
        yield return( StartCoroutine( erc.RunAndWait() ) );
        erc.Destroy();

        if( erc.result != ExecuteRequestCommand.Result.Success )
        {
            yield break;
        }

        UserLogic.HandleFriendsData(friendsRequest.response.result);
    }

    private void AttachPanelInputs() {
        // Added after CreatePanel and removed in OnExit through DetachPanelInputs.
        EventDelegate.Add( friendActionsPanel.chatInput.onSubmit, OnSubmitChatMessage );
    }
    private void DetachPanelInputs() {
        // Guarded because OnExit can run before a panel exists.
        if( friendActionsPanel == null ) {
            return;
        }
        
        EventDelegate.Remove( friendActionsPanel.chatInput.onSubmit, OnSubmitChatMessage );
    }

    private void OnSubmitChatMessage() {
        StartCoroutine( SendChatMessage() );
    }
    private IEnumerator SendChatMessage() {
        // Blank or whitespace-only input sends nothing.
        if( StringHelper.IsNullOrWhiteSpace( friendActionsPanel.chatInput.value ) ) {
            yield break;
        }

        SendFriendFeedMessageRequest sendMessageRequest = new SendFriendFeedMessageRequest();
        sendMessageRequest.args.teamId = friend.teamId;
        sendMessageRequest.args.text = friendActionsPanel.chatInput.value;

        ExecuteRequestCommand erc = ExecuteRequestCommand.Create( this, sendMessageRequest, "Sending Chat Message" );
        yield return( StartCoroutine( erc.RunAndWait() ) );
        erc.Destroy();

        if( erc.result != ExecuteRequestCommand.Result.Success ) {
            // Only a profanity rejection clears the typed text; other errors keep it so the user
            // can resend.
            if(sendMessageRequest.response.error.code == (int)ErrorCode.TextIsProfane) { // failed moderation
                friendActionsPanel.ClearInput();
            }
            yield break;
        }

        // The response carries the whole updated feed, which replaces the local list rather than
        // being appended to it.
        chatMessages = sendMessageRequest.response.result.feedMessages;
        friendActionsPanel.InitChat(friend, chatMessages);
    }

    #region Exit methods
    /// <summary>
    /// Applies the stashed balance if the user leaves while a reward animation is still running.
    /// </summary>
    private void OnBackButton() {
        if(hasRewardsToCollect) {
            UserLogic.BalanceUpdate(collectFriendlyGameRewardsBalance);
        }
        
        Exit();
    }

    /// <summary>
    /// Removes chat input, the nav handle and the panel's timer subscription before the base exit
    /// runs; the panel itself is destroyed in OnDestroy.
    /// </summary>
    protected override void OnExit(){
        DetachPanelInputs();
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        friendActionsPanel.UnsubscribeTimer();

        base.OnExit();
    }

    protected override void OnDestroy(){
        if( friendActionsPanel != null ) {
            friendActionsPanel.Destroy();
        }
    }
    
    #endregion
}
