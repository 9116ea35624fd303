/*
 * Drives the batting footer: a normal/power swing toggle, a player boost button, and a home run
 * meter that fills and is then used up. Create hides the batting section. ShowBattingSection and
 * HideBattingSection then switch the boost and the meter together. The meter keeps bigHitState
 * between calls: it stays Filling until the meter reaches 1, then Full until OnHomeRunActivated
 * sets Active, after which ShowHomerunMeter returns without showing it. Every tween goes through
 * one UIPlayTween, whose group is set before each play.
 */
using UnityEngine;

public class InGameFooterPanel : BasePanel
{
    public enum SwingType
    {
        Normal,
        Power
    }

    private enum BigHitState
    {
        Filling,
        Full,
        Active
    }

    public GameObject boostHasTokens;
    public GameObject boostNoTokens;
    public GameObject homeRunMeter;
    public GameObject normalHighlight;
    public GameObject powerHighlight;
    public GameObject boostSection;
    public GameObject fullBarEffects;
    public GameObject playerBoosted;
    public GameObject bigHitMessage;

    public UIButton boostButton;
    public UIButton hrMeterActivationButton;
    public UrlTexture boostTokenTexture;
    public UIToggle swingToggle;
    public UILabel boostCount;
    public UILabel boostGoldAmount;
    public UIProgressBar hrMeter;
    public TweenAlpha hrMeterReactivationTween;
    public UIPlayTween playTween;
    public int hrMeterFullTweenGroup;
    public int hrMeterDepletedTweenGroup;
    public int gradientToggleTweenGroup;

    /// <summary>
    /// Starts as Filling, the enum's default value. ShowHomerunMeter moves it to Full and
    /// OnHomeRunActivated moves it to Active.
    /// </summary>
    BigHitState bigHitState;

    /// <summary>
    /// Starts as Normal and is flipped by OnSwingTypeToggle.
    /// </summary>
    public SwingType CurrentSwingType
    {
        get;
        private set;
    }

    public static InGameFooterPanel Create()
    {
        var panel = PanelHelper.Create<InGameFooterPanel>("InGameFooterPanel", UIRoot.Scaling.ConstrainedOnMobiles);
        // Boost and meter start hidden until a caller invokes ShowBattingSection.
        panel.HideBattingSection();
        return panel;
    }

    void Start()
    {
        // Subscribed here and removed in OnDestroy, so the handler never outlives the panel.
        EventDelegate.Add(swingToggle.onChange, OnSwingTypeToggle);
    }

    /// <summary>
    /// A single listener covers both the boost button and the meter activation button.
    /// </summary>
    public ClickListener CreateClickListener()
    {
        var listener = new ClickListener();
        listener.Attach(boostButton);
        listener.Attach(hrMeterActivationButton);
        return listener;
    }

    public void ShowBattingSection()
    {
        TurnOnBoost();
        ShowHomerunMeter();
    }

    public void HideBattingSection()
    {
        TurnOffBoost();
        HideHomerunMeter();
    }

    public void OnHomeRunActivated()
    {
        // Setting Active first means a later ShowHomerunMeter returns early and does not bring the
        // used meter back.
        bigHitState = BigHitState.Active;
        fullBarEffects.SetActive(false);
        // The depleted group plays forward and the gradient group plays in reverse, through the
        // shared PlayTween helper.
        PlayTween(hrMeterDepletedTweenGroup, true);
        PlayTween(gradientToggleTweenGroup, false);
        homeRunMeter.SetActive(false);
        bigHitMessage.SetActive(false);
        hrMeter.value = 0.0f;
    }

    void ShowHomerunMeter()
    {
        // Once Active, the meter stays hidden.
        if (bigHitState == BigHitState.Active) return;

        homeRunMeter.SetActive(true);
        // Only while Filling is the value re-read from game state. In Full the meter is just made
        // visible again, with the value and effects left as they were.
        if (bigHitState == BigHitState.Filling)
        {
            // Turns the interactive state's meter points into a fraction, where 1 or more means
            // full.
            hrMeter.value = GameLogic.HomerunMeterPercentage(
                                    PlayLogic.Game.interactiveState.homerunMeterPoints);
            // The activation button appears only when the bar is full, so a value of 0.8 keeps it
            // hidden.
            hrMeterActivationButton.gameObject.SetActive(hrMeter.value >= 1.0f);

            // This block runs once, because the state leaves Filling here. Later calls therefore
            // do not replay the full tween.
            if (hrMeter.value >= 1.0f)
            {
                bigHitState = BigHitState.Full;
                bigHitMessage.SetActive(true);
                fullBarEffects.SetActive(true);
                PlayTween(hrMeterFullTweenGroup, true);
            }
        }
    }

    void HideHomerunMeter()
    {
        // bigHitState is unchanged, so the next ShowHomerunMeter resumes from the same state.
        homeRunMeter.SetActive(false);
        fullBarEffects.SetActive(false);
    }

    public void TurnOnBoost()
    {
        // Below the unlock level, both the button and the boosted marker are hidden.
        // boostHasTokens and boostNoTokens are not touched in this branch.
        if (ApplicationSession.Instance.activeUser.team.level < ApplicationSession.Instance.settings.unlockPlayerBoostLevel)
        {
            boostButton.gameObject.SetActive(false);
            playerBoosted.SetActive(false);
        }
        else
        {
            var currentBatter = GameLogic.CurrentBatter;

            // Already boosted? Then show we are already boosted.
            if (currentBatter.isBattingBoosted)
            {
                boostButton.gameObject.SetActive(false);
                playerBoosted.SetActive(true);
            }
            else
            {
                boostButton.gameObject.SetActive(true);
                playerBoosted.SetActive(false);

                // The count sets the label and picks the section. For example, 0 shows
                // boostNoTokens and 3 shows boostHasTokens.
                var count = UserLogic.PlayerBoostCount();
                boostCount.text = count.ToString();

                var hasTokens = count > 0;
                if (hasTokens)
                {
                    // The token texture is requested only when tokens exist. The gold price label
                    // is filled in either case.
                    boostTokenTexture.SetItemType(
                            RewardLogic.GetItemTextureUrl(ItemType.PlayerBattingBoost,
                                                          ItemSize.Small,
                                                          false));
                }

                boostHasTokens.SetActive(hasTokens);
                boostNoTokens.SetActive(!hasTokens);
                boostGoldAmount.text = ApplicationLogic.PlayerBoostDef.price.ToString();
            }
        }
    }

    public void TurnOffBoost()
    {
        // Hides every boost element, whatever the team level.
        boostButton.gameObject.SetActive(false);
        boostHasTokens.SetActive(false);
        boostNoTokens.SetActive(false);
        playerBoosted.SetActive(false);
    }

    void OnSwingTypeToggle()
    {
        // Flips the stored type on each change notification instead of reading the toggle's own
        // value.
        CurrentSwingType = CurrentSwingType == SwingType.Normal ?
                            SwingType.Power :
                            SwingType.Normal;

        var normalSwing = CurrentSwingType == SwingType.Normal;
        normalHighlight.SetActive(normalSwing);
        powerHighlight.SetActive(!normalSwing);
    }

    /// <summary>
    /// Shares one UIPlayTween by setting its group before playing. Passing false plays the group in
    /// reverse.
    /// </summary>
    void PlayTween(int tweenGroup, bool forward)
    {
        playTween.tweenGroup = tweenGroup;
        playTween.Play(forward);
    }

    void OnDestroy()
    {
        EventDelegate.Remove(swingToggle.onChange, OnSwingTypeToggle);
    }
}
