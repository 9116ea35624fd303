/*
 * Runs the reveal sequence for a purchased positional player pack. A static factory stores the
 * purchase result and reward tier. RevealRewards shows or hides the extra-player slot, plays the
 * panel intro, reveals each player one after another and finally shows the collect button.
 * SelectionMade then closes the button and fades the screen. Every animation goes through the
 * single playTween component, whose tweenGroup and tweenTarget are overwritten on each call, so
 * tweens are started in sequence rather than tracked individually.
 */
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerPackOpeningPanel : BasePanel {
    /// <summary>
    /// Counts above this one mean an extra player was awarded: two players makes
    /// HasReceivedExtraPlayer true, and one makes it false.
    /// </summary>
    private const int minimumPlayersReceived = 1;

    [Header("Buttons")]
    public UIButton collectButton;

    [Header("GameObjects")]
    public GameObject playerRevealEntryPrefab;
    public GameObject leftPlayerRevealEntryLocator;
    public GameObject rightPlayerRevealEntryLocator;
    public GameObject extraPlayerBackground;
    public GameObject extraPlayerRewardDetails;
    public GameObject extraPlayerCongratulationsMessage;

    [Header("Labels")]
    public UILabel leftPlayerLabel;
    public UILabel rightPlayerLabel;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int rewardsRevealTweenGroup = 27; //Player Pack Panel parent tweens
    public int collectButtonTweenGroup = 28;
    public int screenFadeTweenGroup = 29;
    public int rewardRevealTweenGroup = 54;     // The bounce in of the player pack
    public int rewardSkipRevealTweenGroup = 55; // Skip the animation
    public int rewardCollectTweenGroup = 56;    // Collect the reward
    /// <summary>
    /// Played on each reveal entry itself, at the start and at the end of its reveal, unlike the
    /// panel-level groups above.
    /// </summary>
    public int playerRevealStartTweenGroup = 80;
    public int playerRevealEndTweenGroup = 81;
    /// <summary>
    /// Played on the entry's parent, so the whole slot moves to and from the centre around the
    /// cycling animation.
    /// </summary>
    public int centerPlayerTweenGroup = 90;
    public int unCenterPlayerTweenGroup = 91;
    public int showCollectTweenGroup = 95;

    [Header("Tables")]
    public UITable receivedPlayersTable;

    [Header("Animation Timing")]
    public float centerPlayerTime = 0.2f;
    public float blankPlayerHoldTime = 0.5f;
    public float showCollectButtonTime = 0.25f;

    private PurchasePositionalPlayerPackResult playerPackData;
    private RewardTier playerPackRewardTier;

    public static PlayerPackOpeningPanel Create(PurchasePositionalPlayerPackResult playerPackData, RewardTier playerPackRewardTier) {
        var panel = PanelHelper.Create<PlayerPackOpeningPanel>(UIRoot.Scaling.ConstrainedOnMobiles);

        panel.playerPackData = playerPackData;
        panel.playerPackRewardTier = playerPackRewardTier;
        // The left label belongs to the extra player's slot. It stays hidden until
        // RunPlayerPackReveal turns it on, and in the one-player case it is never shown.
        panel.leftPlayerLabel.gameObject.SetActive(false);

        return panel;
    }

    public ClickListener CreateClicklistener() {
        var click = new ClickListener();

        click.Attach(collectButton);
        return click;
    }

    public IEnumerator RevealRewards() {
        // The extra slot is toggled before the intro tween, so it appears, or stays hidden, while
        // the panel bounces in.
        ShowExtraPlayerSlot(HasReceivedExtraPlayer());
        ShowExtraPlayerCongratulations(HasReceivedExtraPlayer());

        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, rewardsRevealTweenGroup, AnimationOrTween.Direction.Forward));

        // Players are revealed only after the panel intro tween reports that it has finished.
        yield return StartCoroutine(RevealPlayers(HasReceivedExtraPlayer()));

        yield return StartCoroutine(ShowCollectButton());
    }

    private void ShowExtraPlayerSlot(bool hasReceivedExtraPlayer) {
        extraPlayerBackground.SetActive(hasReceivedExtraPlayer);
        extraPlayerRewardDetails.SetActive(hasReceivedExtraPlayer);
    }

    private void ShowExtraPlayerCongratulations(bool hasReceivedExtraPlayer) {
        extraPlayerCongratulationsMessage.SetActive(hasReceivedExtraPlayer);
    }

    private bool HasReceivedExtraPlayer() {
        // Counted from the purchase result on every call; RevealRewards makes three calls that all
        // read the same list.
        return playerPackData.players.Count > minimumPlayersReceived;
    }

    public IEnumerator SelectionMade() {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, collectButtonTweenGroup, AnimationOrTween.Direction.Forward));     // Close PlayerCollectButton...
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, screenFadeTweenGroup, AnimationOrTween.Direction.Forward)); // ...then close the PlayerPackPanel.
    }

    IEnumerator PlayTweenAndWaitForFinish(int tweenGroup, AnimationOrTween.Direction direction) {
        var isTweening = true;
        playTween.tweenGroup = tweenGroup;

        EventDelegate.Add(playTween.onFinished, () => { isTweening = false; }, true);

        playTween.Play(direction == AnimationOrTween.Direction.Forward);
        while (isTweening) {
            yield return null;
        }
    }

    /// <summary>
    /// With an extra player the left entry shows the first player and the right one the extra;
    /// with one player the right entry shows it.
    /// </summary>
    IEnumerator RevealPlayers(bool hasReceivedExtraPlayer) {
        // Entries and labels are collected in reveal order, left before right, so index i in both
        // lists matches players[i]. With two players, left gets players[0] and right gets
        // players[1]; with one player, the right entry alone gets players[0].
        var playerRevealEntries = new List<PackOpeningRevealEntry>();
        var playerRevealLabels = new List<UILabel>();
        if (hasReceivedExtraPlayer) {
            // Both entries are initialised before any reveal starts, which also starts their
            // bounce-in tweens straight away.
            InitPlayerPackRevealEntry(rightPlayerRevealEntryLocator.GetComponentInChildren<PackOpeningRevealEntry>(), playerPackData.players[1]);
            InitPlayerPackRevealEntry(leftPlayerRevealEntryLocator.GetComponentInChildren<PackOpeningRevealEntry>(), playerPackData.players[0]);

            playerRevealEntries.Add(leftPlayerRevealEntryLocator.GetComponentInChildren<PackOpeningRevealEntry>());
            playerRevealLabels.Add(leftPlayerLabel);
        } else {
            InitPlayerPackRevealEntry(rightPlayerRevealEntryLocator.GetComponentInChildren<PackOpeningRevealEntry>(), playerPackData.players[0]);
        }
        playerRevealEntries.Add(rightPlayerRevealEntryLocator.GetComponentInChildren<PackOpeningRevealEntry>());
        playerRevealLabels.Add(rightPlayerLabel);

        // Each reveal gets the player its entry was initialised with and its own label.
        for (int i = 0; i < playerRevealEntries.Count; i++) {
            yield return StartCoroutine(RunPlayerPackReveal(playerRevealEntries[i], playerPackData.players[i], playerRevealLabels[i]));
        }

        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, rewardCollectTweenGroup, AnimationOrTween.Direction.Forward)); // Close player presented panel.
    }

    void InitPlayerPackRevealEntry(PackOpeningRevealEntry playerRevealEntry, PlayerResult player) {
        playerRevealEntry.Init(player, playerPackRewardTier);

        // Does not wait, so the bounce-in runs while the next entry is initialised.
        PlayTween(rewardRevealTweenGroup, playerRevealEntry.gameObject);
    }

    IEnumerator RunPlayerPackReveal(PackOpeningRevealEntry playerRevealEntry, PlayerResult player, UILabel playerRevealLabel) {
        PlayTween(playerRevealStartTweenGroup, playerRevealEntry.gameObject);

        // Centring targets the parent locator object, not the entry, so the slot moves while the
        // entry plays its own reveal tweens.
        PlayTween(centerPlayerTweenGroup, playerRevealEntry.transform.parent.gameObject);
        yield return new WaitForSeconds(centerPlayerTime);

        // After centring completes, the still-blank card is held before the cycling animation
        // starts.
        yield return new WaitForSeconds(blankPlayerHoldTime);

        // Waits for the entry's own cycling animation to finish before un-centring.
        yield return StartCoroutine(playerRevealEntry.ShowPlayerCyclingDrama());

        PlayTween(unCenterPlayerTweenGroup, playerRevealEntry.transform.parent.gameObject);
        yield return new WaitForSeconds(centerPlayerTime);

        PlayTween(playerRevealEndTweenGroup, playerRevealEntry.gameObject);

        // The message depends on whether the revealed player is an MLB player. The label is shown
        // only after the end tween has been started.
        playerRevealLabel.text = (player.IsMLBPlayer) ? StringTable.GetExpandedString("leagues.reward.mlb") : StringTable.GetExpandedString("leagues.reward.default");
        playerRevealLabel.gameObject.SetActive(true);
    }

    IEnumerator ShowCollectButton() {
        // Targets the panel itself, since no target is passed.
        PlayTween(showCollectTweenGroup);

        yield return new WaitForSeconds(showCollectButtonTime);

        // Reversing the collect button group shows the button; SelectionMade plays the same group
        // forward to close it.
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, collectButtonTweenGroup, AnimationOrTween.Direction.Reverse));
    }

    void PlayTween(int tweenGroup, GameObject tweenTarget = null) {
        playTween.tweenGroup = tweenGroup;
        // A null target falls back to the panel's own GameObject. The value stays on playTween
        // until the next call replaces it.
        playTween.tweenTarget = tweenTarget != null ? tweenTarget : this.gameObject;

        playTween.Play(true);
    }
}
