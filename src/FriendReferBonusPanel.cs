/*
 * Shows referral progress as a marker moving between locator points, tier rows marked complete or
 * next, and the item reward for each milestone. Init puts everything in its starting state right
 * away, mostly with instant tween groups. AnimateFriendCountProgress, AnimateTierProgress and
 * AnimateCollectButton play the animated versions afterwards. Every visual change goes through
 * PlayTween, which resets the one shared UIPlayTween's group and target before each play.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using Baseball.DAO.Results;
using System.Collections.Generic;

/// <summary>
/// Handles the display of progress for the number of friends converted, rewards earned, and the button to collect those rewards.
/// </summary>
public class FriendReferBonusPanel : BasePanel {

    #region Variables
    [Header("Progress Bar")]
    public GameObject progressObject;
    public TweenTransform transformTween;
    public TweenTransform transformTweenInstant;
    public UILabel currentValueLabel;
    public UILabel currentValueScaledLabel;

    [Header("Reward Table")]
    public GameObject[] tiers;
    public Transform[] locators;

    [Header("Reward Tiers")]
    public RewardTier[] rewardTiers;

    [Header("Misc")]
    public UIButton collectButton;
    public GameObject freeCoinsObject;
    public UILabel freeCoinsLabel;

    [Header("Animation")]
    public UIPlayTween playTween;
    /// <summary>
    /// These group numbers select which tweens on a target the shared UIPlayTween plays.
    /// </summary>
    public int nextRewardTweenGroup = 500;
    public int nextRewardAnimTweenGroup = 504;
    public int completedRewardTweenGroup = 499;
    public int completedRewardAnimTweenGroup = 503;
    public int progressTweenGroup = 501;
    public int progressInstantTweenGroup = 505;
    public int incrementTweenGroup = 502;
    public int collectButtonTweenGroup = 616;
    public int hideRewardsTweenGroup = 603;
    public float animationDelay = 0.75f;
    public float progressAnimationTime = 0.33f;

    [System.Serializable]
    public struct RewardTier {
        public UILabel friendCountLabel;

        public UILabel quantityLabel;
        public GameObject quantitySection;

        public RewardTexture rewardTexture;
    }
    #endregion

    public static FriendReferBonusPanel Create() {
        FriendReferBonusPanel panel = PanelHelper.Create<FriendReferBonusPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClickListener() {
        ClickListener c = new ClickListener();
        c.Attach(this.collectButton);
        return c;
    }

    public void Init(int referralCount, int currentTier, Dictionary<string, ItemResult> tierDictionary) {
        //Progress Bar
        if (currentTier > 0) {
            // Completed tiers are marked only when currentTier is above 0. The loop covers indices
            // 0 through currentTier-1.
            for (int i = 0; i < currentTier; i++) {
                PlayTween(completedRewardTweenGroup, this.tiers[i]);
            }
        }
        // Needs tiers.Length to be greater than currentTier, because the next tier is always
        // marked.
        PlayTween(this.nextRewardTweenGroup, this.tiers[currentTier]);

        // Example: a referral count of 3 tweens from locators[2] to locators[3]. A count of 0 uses
        // locators[0] for both ends.
        transformTweenInstant.from = referralCount > 0 ? this.locators[referralCount - 1] : this.locators[referralCount];
        transformTweenInstant.to = this.locators[referralCount];
        PlayTween(this.progressInstantTweenGroup, this.progressObject);

        currentValueLabel.text = referralCount.ToString();

        //Free Coins count
        if (referralCount < ApplicationSession.Instance.settings.friendSettings.referralRewardCap) {
            freeCoinsLabel.text = ApplicationSession.Instance.settings.friendSettings.referralRewardCoins.ToString();
        }
        else {
            freeCoinsObject.SetActive(false);
        }

        //Reward tiers display
        PopulateRewardTiers(tierDictionary);
    }

    public IEnumerator AnimateFriendCountProgress(int newFriendCount) {
        // The parameter is used only for this zero check. The positions below come from the
        // current user result.
        if (newFriendCount == 0) {
            Debug.LogWarning("FriendReferBonusPanel is trying to animate friend count progress, but there is none.");
            yield break;
        }

        yield return new WaitForSeconds(animationDelay);
        int currentReferralCountIndex = UserLogic.CurrentUserResult.referralsCollected;
        // Capped at the reward cap so the locator index stays in range. Example: 7 completed with
        // a cap of 5 moves the marker to locators[5].
        int newReferralCountIndex = Mathf.Min(UserLogic.CurrentUserResult.referralsCompleted, FriendLogic.FriendSettings.referralRewardCap);
        transformTween.from = locators[currentReferralCountIndex];
        transformTween.to = locators[newReferralCountIndex];
        PlayTween(progressTweenGroup, progressObject);

        yield return new WaitForSeconds(progressAnimationTime);

        // Both labels get the capped count before the increment tween plays.
        currentValueLabel.text = currentValueScaledLabel.text = newReferralCountIndex.ToString();
        PlayTween(incrementTweenGroup, progressObject);

        yield break;
    }

    public void AnimateTierProgress(int newTier) {
        // Tiers below newTier are animated as completed, and newTier itself as the next reward, so
        // tiers needs at least newTier + 1 elements.
        for (int i = 0; i < newTier; i++) {
            PlayTween(this.completedRewardAnimTweenGroup, this.tiers[i]);
        }
        PlayTween(this.nextRewardAnimTweenGroup, this.tiers[newTier]);
    }

    public void AnimateCollectButton(bool show) {
        PlayTween(collectButtonTweenGroup, collectButton.gameObject, show);
    }

    public void HideRewards(bool hide) {
        PlayTween(hideRewardsTweenGroup, this.gameObject, hide);
    }

    private void PopulateRewardTiers(Dictionary<string, ItemResult> tierDictionary) {
        // The order of the milestone keys sets the tier index. The key strings are also shown as
        // the friend count labels.
        List<string> rewardCountTracker = ApplicationSession.Instance.settings.friendSettings.referralRewardMilestones.Keys.ToList();
        if (rewardCountTracker.Count != this.rewardTiers.Length) {
            Debug.LogError("FriendReferBonusPanel: Mismatched number of reward tiers provided.");
            return;
        }

        for (int i = 0; i < rewardCountTracker.Count; i++) {
            // The Dictionary indexer throws if a milestone key is missing from tierDictionary. A
            // null value only skips that tier.
            ItemResult itemResult = tierDictionary[rewardCountTracker[i]];
            if (itemResult == null) {
                continue;
            }

            // Texture
            this.rewardTiers[i].rewardTexture.SetItemResult(itemResult);

            // Quantity
            if (itemResult.quantity > 1) {
                this.rewardTiers[i].quantitySection.SetActive(true);
                this.rewardTiers[i].quantityLabel.text = itemResult.quantity.ToString();
            }

            // Label
            this.rewardTiers[i].friendCountLabel.text = rewardCountTracker[i];
        }
    }

    /// <summary>
    /// Each call overwrites the shared tween's group and target, so calls that overlap act on the
    /// latest target. Passing forward as false plays the group in reverse.
    /// </summary>
    private void PlayTween(int group, GameObject target, bool forward = true) {
        playTween.tweenGroup = group;
        playTween.tweenTarget = target;
        playTween.Play(forward);
    }
}
