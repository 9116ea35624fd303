/*
 * Runs the pause-time pitching panel: Init places the user's current pitcher card, fills the
 * reliever slots from the user team, sets up the energize token button, mirrors the layout for an
 * away team and plays the enter animation, then a fatigue animation once that finishes. One
 * UIPlayTween drives every animation; before each Play the code sets its tweenGroup, mostly looked
 * up by TweenId through Def. panelState records whether the reliever area is expanded and which
 * fatigue overlay is showing, so ShowRelievers, HideRelievers and Close can choose matching
 * tweens. Reliever cards are kept in allRelievers and registered on the shared ClickListener c;
 * ClearSlots detaches and destroys them before every refill.
 */
using Baseball.DAO.Game;
using Baseball.DAO.Results;

using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PausePitchingPanel : BasePanel {


    /// <summary>
    /// Each PanelState value combines two facts: whether the reliever area is expanded (Opened or
    /// Expanded) and which fatigue overlay is shown (none, Faded or Exhausted). ShowRelievers and
    /// HideRelievers change only the first and keep the second.
    /// </summary>
    public enum PanelState { Opened, OpenedAndFaded, OpenendAndExhausted, Expanded, ExpandedAndFaded, ExpandedAndExhausted }
    public enum RelieverState { Player, Friend }
    public enum TweenId {
        Enter, Expand, Collapse, Close,
        FadedEnter, FadedExit, ExhaustedEnter, ExhaustedExit,
        ConfirmEnter, ConfirmExit
    }

    /// <summary>
    /// Maps a TweenId to the NGUI tween group number that the shared playTween plays for it.
    /// </summary>
    [Serializable]
    public class PlayTweenDef {
        public TweenId id;
        public int tweenGroup;
    }

    [Header("Prefabs")]
    public GameObject playerEntryPrefab;
    public GameObject simpleTimerPrefab;

    [Header("Sections")]
    public GameObject substitutionButtonSection;
    public GameObject noRelieversButtonSection;
    public TokenButton energizeButton;

    [Header("Buttons")]
    public UIButton closeButton;
    public UIButton confirmButton;
    public UIButton reliefButton;

    [Header("Toggles")]
    public UIToggle myRelieversToggle;
    public UIToggle friendRelieversToggle;

    /// <summary>
    /// Every TweenId the panel plays needs an entry here, because Def reads tweenGroup straight
    /// from the lookup result.
    /// </summary>
    public List<PlayTweenDef> tweenDefs;

    [Header("Sprites")]
    public UISprite firstBase;
    public UISprite secondBase;
    public UISprite thirdBase;

    [Header("FriendRelievers")]
    public GameObject simpleTimerLocator;
    public GameObject friendRelieverTooltip;
    public GameObject[] tooltipSlotMarkers;
    public TeamLogoTexture friendRelieverTeamLogo;
    public UILabel friendRelieverLocation;
    public UILabel friendRelieverTeamName;
    public UILabel getFriends;
    public UILabel getMoreFriends;
    public UILabel friendPitchersExpended;
    public UILabel friendPitchersAvailableAgain;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public Transform pitcherTrans;
    public Transform[] relieverTrans;

    public PlayerCardHolder Pitcher {
        get;
        private set;
    }

    /// <summary>
    /// These group numbers are assigned to playTween directly rather than looked up through
    /// tweenDefs.
    /// </summary>
    public int flipForAwayTeamTweenGroup = 70;
    public int horizontalSnapTweenGroup = 500;

    public int friendToolTipOpenTweenGroup = 1001;
    public int friendToolTipCloseTweenGroup = 1002;

    /// <summary>
    /// Set after the away-team flip has been applied to the friend tooltip, so later tooltips do
    /// not play that flip again.
    /// </summary>
    private bool haveWeFlippedTooltip = false;

    /// <summary>
    /// Cards are added in slot order after a ClearSlots, so a card's index here equals its
    /// relieverTrans slot; FriendTooltip relies on this to pick the slot marker.
    /// </summary>
    private List<PlayerCardHolder> allRelievers = new List<PlayerCardHolder>();

    /// <summary>
    /// Captured in InitPitcher and read by PitcherStatus once the enter tween has finished.
    /// </summary>
    private PitcherFatique pitcherFatiqueValue = PitcherFatique.Normal;

    /// <summary>
    /// Shared by the fixed controls and by every reliever card that CreatePlayer attaches, so
    /// LockButtons and UnlockButtons affect both.
    /// </summary>
    private ClickListener c = new ClickListener();

    private PanelState panelState = PanelState.Opened;
    private RelieverState relieverState = RelieverState.Player;

    private SimpleTimer relieversRefreshTimer;

    /*------------------------
     *  Lifecycles
     * ----------------------*/

    public static PausePitchingPanel Create() {
        return PanelHelper.Create <PausePitchingPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    /*------------------------
     *  Interface
     * ----------------------*/
    public ClickListener CreateClicklistener() {

        // Only the fixed controls are attached here; reliever cards join the same listener when
        // CreatePlayer builds them, so the returned listener keeps growing as slots are filled.
        c.Attach(closeButton);
        c.Attach(confirmButton);
        c.Attach(energizeButton.button);
        c.Attach(reliefButton);
        c.Attach(myRelieversToggle);
        c.Attach(friendRelieversToggle);

        return c;
    }

    public void Init() {

        // Confirm starts disabled, and each reliever refill and HideRelievers disables it again.
        confirmButton.isEnabled = false;
        InitPitcher();
        InitPlayerRelievers();
        InitTokenButton();

        // The away-team flip is started before the enter tween, so the panel enters already
        // mirrored.
        PlayTweenForPlayerAsAway();

        playTween.tweenGroup = Def(TweenId.Enter).tweenGroup;
        // The callback is one-shot, so the fatigue tween in PitcherStatus plays only after this
        // enter animation and is not triggered again by later tweens.
        EventDelegate.Add(playTween.onFinished, () => { PitcherStatus(); }, true);
        playTween.Play(true);
        // Each base marker is shown only while a runner occupies that base.
        firstBase.gameObject.SetActive(PlayLogic.PlayerOnFirst);
        secondBase.gameObject.SetActive(PlayLogic.PlayerOnSecond);
        thirdBase.gameObject.SetActive(PlayLogic.PlayerOnThird);
    }

    public void LockButtons() {
        c.EnableAllButtons(false);
    }

    public void UnlockButtons() {
        c.EnableAllButtons(true);
    }


    public void ShowRelievers() {
        
        // The list is rebuilt from whichever source, own or friend, was chosen last.
        if (relieverState == RelieverState.Player) {
            InitPlayerRelievers();
        } else {
            InitFriendRelievers();
        }

        // Two groups play back to back on the same UIPlayTween, the expand and then the
        // confirm-button entry; tweenGroup must be changed before each Play.
        playTween.tweenGroup = Def(TweenId.Expand).tweenGroup;
        playTween.Play(forward: true);

        playTween.tweenGroup = Def(TweenId.ConfirmEnter).tweenGroup;
        playTween.Play(forward: true);

        // The fatigue part is kept while the panel switches to expanded: OpenedAndFaded becomes
        // ExpandedAndFaded, an exhausted state becomes ExpandedAndExhausted, and Opened or
        // Expanded becomes Expanded.
        panelState = (panelState == PanelState.OpenedAndFaded || panelState == PanelState.ExpandedAndFaded) ? PanelState.ExpandedAndFaded :
            (panelState == PanelState.OpenendAndExhausted || panelState == PanelState.ExpandedAndExhausted) ? PanelState.ExpandedAndExhausted :
            PanelState.Expanded;
    }

    public void HideRelievers() {

        confirmButton.isEnabled = false;
        playTween.tweenGroup = Def(TweenId.Collapse).tweenGroup;
        playTween.Play(forward: true);

        playTween.tweenGroup = Def(TweenId.ConfirmExit).tweenGroup;
        playTween.Play(forward: true);

        // This mirrors ShowRelievers: ExpandedAndExhausted becomes OpenendAndExhausted, and
        // Expanded or Opened becomes Opened.
        panelState = (panelState == PanelState.ExpandedAndFaded || panelState == PanelState.OpenedAndFaded) ? PanelState.OpenedAndFaded :
            (panelState == PanelState.ExpandedAndExhausted || panelState == PanelState.OpenendAndExhausted) ? PanelState.OpenendAndExhausted :
            PanelState.Opened;

        HideFriendRelieverTooltips();
    }

    /// <summary>
    /// The coroutine finishes only when the token button reports that its decrement has completed,
    /// so a caller that yields on it waits for that callback.
    /// </summary>
    public IEnumerator DecrementEnergize() {
        bool decrementing = true;
        energizeButton.DecrementCount(() => {
            decrementing = false;
        });

        while (decrementing)
            yield return null;
    }

    /// <summary>
    /// The exit tweens are chosen from panelState, and the Close group plays last. In the plain
    /// Opened state no extra exit tween plays.
    /// </summary>
    public IEnumerator Close() {

        bool isClosing = true;


        switch (panelState) {
            case PanelState.OpenedAndFaded:
                playTween.tweenGroup = Def(TweenId.FadedExit).tweenGroup;
                playTween.Play(forward: true);
                break;
            case PanelState.OpenendAndExhausted:
                playTween.tweenGroup = Def(TweenId.ExhaustedExit).tweenGroup;
                playTween.Play(forward: true);
                break;
            case PanelState.Expanded:
                playTween.tweenGroup = Def(TweenId.Collapse).tweenGroup;
                playTween.Play(forward: true);
                break;
            case PanelState.ExpandedAndFaded:
                playTween.tweenGroup = Def(TweenId.Collapse).tweenGroup;
                playTween.Play(forward: true);
                playTween.tweenGroup = Def(TweenId.FadedExit).tweenGroup;
                playTween.Play(forward: true);
                break;
            case PanelState.ExpandedAndExhausted:
                playTween.tweenGroup = Def(TweenId.Collapse).tweenGroup;
                playTween.Play(forward: true);
                playTween.tweenGroup = Def(TweenId.ExhaustedExit).tweenGroup;
                playTween.Play(forward: true);
                break;
        }
        HideFriendRelieverTooltips();

        playTween.tweenGroup = Def(TweenId.Close).tweenGroup;
        // The one-shot finish handler is added just before the Close group plays, so the wait loop
        // below ends when that close animation completes.
        EventDelegate.Add(playTween.onFinished, () => { isClosing = false; }, true);
        playTween.Play(forward: true);

        while (isClosing)
            yield return null;
    }

    /// <summary>
    /// Every relieverTrans slot receives a card. Slots beyond the team's reliever count get an
    /// empty card; for example, with three slots and two ids, slots 0 and 1 show players and slot 2
    /// is empty. With no ids, the no-relievers section replaces the relief button.
    /// </summary>
    public void InitPlayerRelievers() {

        relieverState = RelieverState.Player;

        confirmButton.isEnabled = false;
        ClearSlots();

        List<long> relieverIds = GameLogic.UserTeam.relievers;
        bool areTherePlayerRelieversForThisGame = relieverIds.Count > 0;

        noRelieversButtonSection.SetActive(!areTherePlayerRelieversForThisGame);
        reliefButton.gameObject.SetActive(areTherePlayerRelieversForThisGame);

        for (int index = 0; index < relieverTrans.Length; ++index) {
            GamePlayer relieverDetails = index < relieverIds.Count ?
                GameLogic.GetPlayerOnTeam(GameLogic.UserTeam, relieverIds[index]) :
                null;
            CreatePlayer(index, relieverDetails);
        }
    }

    /// <summary>
    /// Friend relievers are read from the fielding team. When the user has friends but that list is
    /// empty, the expended message and the refresh timer are shown. Cards are created only when the
    /// list has entries; otherwise the slots stay empty after ClearSlots. For example, one friend
    /// with two listed relievers shows the get-more-friends text and two cards.
    /// </summary>
    public void InitFriendRelievers() {

        relieverState = RelieverState.Friend;

        confirmButton.isEnabled = false;
        ClearSlots();

        List<GamePlayer> relieverDetails = GameLogic.FieldingTeam.friendRelievers;
        bool haveFriends = GameLogic.FriendsCount > 0;
        bool areTherePitchersExpended = relieverDetails.Count > 0;
        bool isOneFriendExpended = haveFriends && !areTherePitchersExpended;

        if (!haveFriends)
            getFriends.text = StringTable.GetExpandedString("friend.pausePitching.getFriends");

        if (GameLogic.FriendsCount == 1 && areTherePitchersExpended)
            getMoreFriends.text = StringTable.GetExpandedString("friend.pausePitching.getMoreFriends");

        if (isOneFriendExpended)
            friendPitchersExpended.text = StringTable.GetExpandedString("friend.pausePitching.pitchersExpended");

        if (isOneFriendExpended)
            DisplayTimer();

        if (areTherePitchersExpended) {
            for (int index = 0; index < relieverTrans.Length; ++index) {
                GamePlayer relieverInfo = index < relieverDetails.Count ?
                    relieverDetails[index] :
                    null;
                CreatePlayer(index, relieverInfo);
            }
        }
    }

    void DisplayTimer() {

        // The timer is created once and reused, so its expiry handler is subscribed only once.
        if (relieversRefreshTimer == null) {
            GameObject timer = NGUITools.AddChild(simpleTimerLocator, simpleTimerPrefab);
            relieversRefreshTimer = timer.GetComponent<SimpleTimer>();
            relieversRefreshTimer.OnTimerExpired += FriendRelieversAvailableAgain;
        } 

        relieversRefreshTimer.Visibility(true);
        if (GameLogic.IsUserTeamAwayTeam) {
            relieversRefreshTimer.Flip();
        }
        // The countdown restarts on each call, using the game's remaining time until friend
        // relievers return.
        relieversRefreshTimer.StartTimer(GameLogic.TimeToFriendRelieversBeingAvailable);
    }

    /// <summary>
    /// Returns without changes when no friend team is found for the card's player. Only the marker
    /// whose index matches the card's slot is shown; a holder that is not in allRelievers gives
    /// index -1, and then no marker is shown.
    /// </summary>
    public void FriendTooltip(PlayerCardHolder holder) {
        FriendResult team = GameLogic.FriendRelieverTeam(holder.Player);

        if (team == null) {
            return;
        }

        int slot = allRelievers.IndexOf(holder);

        friendRelieverTeamName.text = team.name;
        friendRelieverLocation.text = team.location;
        friendRelieverTeamLogo.sku = team.logoSku;

        friendRelieverTooltip.SetActive(true);
        for (int index = 0; index < tooltipSlotMarkers.Length; ++index) {
            tooltipSlotMarkers[index].SetActive(index == slot);
        }

        TweenTooltip();
    }

    private void TweenTooltip() {

        // The flip group is aimed at the tooltip object alone, and the target is set back to the
        // panel afterwards so later groups act on the whole panel again.
        if (!haveWeFlippedTooltip && GameLogic.IsUserTeamAwayTeam) {
            playTween.tweenTarget = friendRelieverTooltip;
            PlayTweenHelper.PlayTweenGroup(playTween, flipForAwayTeamTweenGroup, AnimationOrTween.Direction.Forward);
            playTween.tweenTarget = gameObject;
            haveWeFlippedTooltip = true;
        }

        playTween.tweenGroup = friendToolTipOpenTweenGroup;
        playTween.Play(true);
    }

    /// <summary>
    /// The labels and the timer are hidden right away, but the slot markers and the tooltip object
    /// are deactivated only after the close tween has finished.
    /// </summary>
    public void HideFriendRelieverTooltips() {

        getFriends.text = string.Empty;
        getMoreFriends.text = string.Empty;
        friendPitchersExpended.text = string.Empty;

        if (relieversRefreshTimer != null) {
            relieversRefreshTimer.Visibility(false);
        }

        playTween.tweenGroup = friendToolTipCloseTweenGroup;
        EventDelegate.Add(playTween.onFinished, () => {
            foreach (GameObject marker in tooltipSlotMarkers) {
                marker.SetActive(false);
            }
            friendRelieverTooltip.SetActive(false);

        }, oneShot: true);

        playTween.Play(true);
    }

    /*------------------------
     *  Implmentation
     * ----------------------*/

    void PlayTweenForPlayerAsAway() {
        if (GameLogic.IsUserTeamAwayTeam) {
            PlayTweenHelper.PlayTweenGroup(playTween, flipForAwayTeamTweenGroup, AnimationOrTween.Direction.Forward);
        }
    }

    /// <summary>
    /// The card is created under pitcherTrans and exposed through the Pitcher property. The fatigue
    /// value is stored here for PitcherStatus.
    /// </summary>
    private void InitPitcher() {

        GameObject card = NGUITools.AddChild(pitcherTrans.gameObject, playerEntryPrefab);
        PlayerCardHolder playerCardHolder = card.GetComponent<PlayerCardHolder>();
        Pitcher = playerCardHolder;
        pitcherFatiqueValue = GameLogic.UserPitcherFatigueValue;
        playerCardHolder.showStreakIndicator = true;
        playerCardHolder.Init(GameLogic.UserTeam.CurrentPitcher, PlayerCardHolder.Scale.Default, PlayerCardHolder.SelectionType.None);



    }

    /// <summary>
    /// A null player still gets a card so the slot shows as empty, but that card is not attached to
    /// c and cannot be clicked. Every card, empty or not, goes into allRelievers so that ClearSlots
    /// removes it.
    /// </summary>
    private void CreatePlayer(int index, GamePlayer gamePlayer) {

        GameObject card = NGUITools.AddChild(relieverTrans[index].gameObject, playerEntryPrefab);
        PlayerCardHolder playerCardHolder = card.GetComponent<PlayerCardHolder>();
        playerCardHolder.alphaSelection = true;
        playerCardHolder.showStreakIndicator = true;
        playerCardHolder.Init(gamePlayer, PlayerCardHolder.Scale.Default, PlayerCardHolder.SelectionType.None);
        playerCardHolder.Deselect();

        allRelievers.Add(playerCardHolder);

        if (gamePlayer != null) {
            c.Attach(card);
        }
    }

    /// <summary>
    /// When the timer expires, the available-again label is shown, the handler is removed, and the
    /// timer object is destroyed.
    /// </summary>
    private void FriendRelieversAvailableAgain() {

        friendPitchersAvailableAgain.gameObject.SetActive(true);
        relieversRefreshTimer.OnTimerExpired -= FriendRelieversAvailableAgain;
        relieversRefreshTimer.Endtimer();
        UnityEngine.Object.Destroy(relieversRefreshTimer.gameObject);
    }

    /// <summary>
    /// With an energize balance, the button shows how many energize items the user owns, with the
    /// item icon; otherwise it shows the premium-currency cost. For example, a balance of 3 shows 3
    /// with the item icon, and a balance of 0 shows the configured cost.
    /// </summary>
    private void InitTokenButton() {
        SystemSettingsResult config = ApplicationSession.Instance.settings;
        BalanceResult balance = ApplicationSession.Instance.activeUser.balance;

        bool hasEnergizeBonus = balance.energizePitcherBalance > 0;

        int count = hasEnergizeBonus ? balance.energizePitcherBalance : config.energizePitcherCost;

        string textureSku = hasEnergizeBonus ?
            RewardLogic.GetItemTextureUrl(ItemType.EnergizePitcher, ItemSize.Small) :
            RewardLogic.GetCurrencyTextureUrl(CurrencyType.Premium, CurrencyStackSize.XS);

        energizeButton.Init(count, textureSku, hasEnergizeBonus);
    }

    void PitcherStatus() {
        // A normal pitcher leaves panelState as it is, so no fatigue overlay is played.
        if (pitcherFatiqueValue == PitcherFatique.Normal) {
            return;
        }

        if (pitcherFatiqueValue == PitcherFatique.Faded) {
            playTween.tweenGroup = Def(TweenId.FadedEnter).tweenGroup;
            playTween.Play(forward: true);
            panelState = PanelState.OpenedAndFaded;
        }

        if (pitcherFatiqueValue == PitcherFatique.Exhausted) {
            playTween.tweenGroup = Def(TweenId.ExhaustedEnter).tweenGroup;
            playTween.Play(forward: true);
            panelState = PanelState.OpenendAndExhausted;
        }
    }

    private void ClearSlots() {
        // Each card is detached from the listener before it is destroyed, and the list is then
        // emptied so the next fill starts again at slot 0.
        foreach (PlayerCardHolder aCard in allRelievers) {
            c.Detach(aCard.gameObject);
            UnityEngine.Object.Destroy(aCard.gameObject);
        }
        allRelievers.Clear();
    }

    PlayTweenDef Def(TweenId id) {
        return tweenDefs.Find((PlayTweenDef td) => td.id == id);
    }

}
