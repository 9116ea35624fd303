/*
 * Runs the level-up screen as a series of coroutines that the caller steps through: background,
 * new-feature enter and exit, headers, reward cards appearing one by one, then collecting the
 * cards into the soft currency counter and exiting. Each step sets currentState to a Playing value
 * and plays a tween group on the shared playTween with a finish callback that sets the matching
 * Complete value. The step then polls each frame until that value arrives. Init must run first,
 * because it caches the game summary that the unlock lookups read, and unlocks come from settings
 * keyed by the team's level as a string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;
using UnityEngine;

public class EndOfGameLevelUpPanel : BasePanel
{
	enum AnimationState
	{
		None,
		BackgroundPlaying,
		BackgroundComplete,
		NewFeatureStartPlaying,
		NewFeatureStartComplete,
		NewFeatureEndPlaying,
		NewFeatureEndComplete,
		ShowHeadersPlaying,
		ShowHeadersComplete,
		RewardsPlaying,
		RewardsComplete,
		CollectPlaying,
		CollectComplete,
		PanelExitPlaying,
		PanelExitComplete
	}
	/// <summary>
	/// This is written only by the step coroutines and their finish callbacks, and each wait loop
	/// spins until its own Complete value appears, so the steps have to run one at a time.
	/// </summary>
	AnimationState currentState;

	[Header("Rewards")]
	public GameObject rewardEntryPrefab;
	public GameObject rewardsRoot;
	public GameObject levelRewardsObject;
	public UILabel noRewardsLabel;
	public float delayBetweenAwards = 0.2f;
	/// <summary>
	/// rewardWidth is the x spacing between reward cards, and the row of cards is centered on minus
	/// rewardsRootOffset.
	/// </summary>
	public float rewardWidth = 300;
	public float rewardsRootOffset = 900;

	[Header("New Features")]
	public GameObject newFeatureObject;
	public UILabel newFeatureTitle;
	public UILabel newFeatureDescription;

	[Header("Tweens")]
	public UIPlayTween playTween;
	public int backgroundTweenGroup = 0;
	public int newFeatureEnterTweenGroup = 1;
	public int newFeatureExitTweenGroup = 2;
	public int headersEnterTweenGroup = 6;
	public int rewardEnterTweenGroup = 3;
	public int rewardsExitTweenGroup = 4;
	public int panelExitTweenGroup = 5;
	public int softCurrencyTweenGroup = 7;

	[Header("Misc")]
	public GameObject backgroundObject;

	public UIButton collectButton;
	public UIButton nextButton;
	public UILabel currentLevel;
	public UILabel softCurrency;
	public UILabel softCurrencyScale;

	private List<LevelUpRewardEntry> rewardEntries = new List<LevelUpRewardEntry>();

	private GameSummaryResult gameSummary;

	private bool showSoftCurrencyAnimation;

	public static EndOfGameLevelUpPanel Create()
	{
		return PanelHelper.Create <EndOfGameLevelUpPanel> (UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener cl = new ClickListener();
		cl.Attach(collectButton);
		cl.Attach(nextButton);
		return cl;
	}

	public void Init()
	{
		gameSummary = ApplicationSession.Instance.activeGameSession.gameSummary;
		currentLevel.text = gameSummary.team.level.ToString();
		// softCurrencyScale shows the user's current balance, while softCurrency may be set lower
		// below to hold back the level-up award.
		softCurrencyScale.text = ApplicationSession.Instance.activeUser.balance.basic.ToString();

		// if we have gotten soft currency, let's set the value to pre-award
		List <ItemResult> currencyRewards = null;
		if (gameSummary.levelUpRewardsItemContainer != null && gameSummary.levelUpRewardsItemContainer.displayItems != null)
		{
			currencyRewards = gameSummary.levelUpRewardsItemContainer.displayItems.Where(item => item.itemType == ItemType.BasicCurrencyPackage).ToList();
		}
		// For example, a summary balance of 1500 with currency rewards of 200 and 300 shows 1000
		// now, and CollectSoftCurrency later writes 1500.
		if (currencyRewards != null && currencyRewards.Count > 0)
		{
			int result = currencyRewards.Sum(item => item.quantity);
			softCurrency.text = (gameSummary.balance.basic - result).ToString();
			showSoftCurrencyAnimation = true;
		}
		else
		{
			softCurrency.text = ApplicationSession.Instance.activeUser.balance.basic.ToString();
		}
	}

	public IEnumerator InitialSequence()
	{
		backgroundObject.SetActive(true);

		currentState = AnimationState.BackgroundPlaying;
		PlayTween(backgroundTweenGroup, AnimationState.BackgroundComplete);
		while (currentState != AnimationState.BackgroundComplete)
		{
			yield return null;
		}
	}

	public IEnumerator NewFeatureStart()
	{
		// Show new feature
		newFeatureObject.SetActive(true);

		LevelUpUnlockResult unlock = GetNewFeatureUnlock();
		// Returning early leaves newFeatureObject active and currentState unchanged.
		if (unlock == null)
		{
			Debug.LogError("Unlocks were expected but not found.");
			yield break;
		}
		SetNewFeatureData(unlock.displayName, unlock.description);

		currentState = AnimationState.NewFeatureStartPlaying;
		PlayTween(newFeatureEnterTweenGroup, AnimationState.NewFeatureStartComplete);
		while (currentState != AnimationState.NewFeatureStartComplete)
		{
			yield return null;
		}
	}

	private LevelUpUnlockResult GetNewFeatureUnlock()
	{
		List<LevelUpUnlockResult> unlocks = GetUnlocks();
		if (unlocks == null) return null;

		foreach (LevelUpUnlockResult unlock in unlocks)
		{
			if (unlock.unlockType == LevelUpUnlockType.Feature)
			{
				return unlock;
			}
		}
		return null;
	}

	private void SetNewFeatureData(string title, string description)
	{
		// Both strings are dereferenced, so the unlock must carry a display name and a
		// description.
		newFeatureTitle.text = title.ToUpper();
		newFeatureDescription.text = description.ToUpper();
	}

	public IEnumerator ShowHeaders()
	{
		currentState = AnimationState.ShowHeadersPlaying;
		PlayTween(headersEnterTweenGroup, AnimationState.ShowHeadersComplete);
		while (currentState != AnimationState.ShowHeadersComplete)
		{
			yield return null;
		}
	}

	public IEnumerator NewFeatureComplete()
	{
		currentState = AnimationState.NewFeatureEndPlaying;
		PlayTween(newFeatureExitTweenGroup, AnimationState.NewFeatureEndComplete);
		while (currentState != AnimationState.NewFeatureEndComplete)
		{
			yield return null;
		}
		// hide new features
		newFeatureObject.SetActive(false);
	}

	public IEnumerator RewardsStart()
	{
		// Show rewards
		levelRewardsObject.SetActive(true);
		currentState = AnimationState.RewardsPlaying;
		PlayTween(rewardEnterTweenGroup, AnimationState.RewardsComplete);
		while (currentState != AnimationState.RewardsComplete)
		{
			yield return null;
		}
		// Cards are created only after the rewards panel has finished its enter tween.
		CreateRewardEntries();

		// calculate the offset
		float offset = rewardEntries.Count == 1
			? -rewardsRootOffset
			: -rewardsRootOffset - ((rewardEntries.Count - 1) * rewardWidth / 2);

		// With rewardsRootOffset 900 and rewardWidth 300, three cards get an offset of -1200 and x
		// positions of -1200, -900 and -600, centered on -900. A single card sits at -900.
		for (int i = 0; i < rewardEntries.Count; i++)
		{
			LevelUpRewardEntry rewardEntry = rewardEntries[i];

			rewardEntry.enterTween.to.x = i * rewardWidth + offset;

			// Only the last card is awaited, and earlier cards start delayBetweenAwards apart, so
			// they may still be moving. The delay also follows the last card.
			if (i == rewardEntries.Count - 1)
			{
				yield return StartCoroutine(rewardEntry.PlayTweenAndWait(rewardEnterTweenGroup));
			}
			else
			{
				rewardEntry.PlayTween(rewardEnterTweenGroup);
			}
			yield return new WaitForSeconds(delayBetweenAwards);
		}
	}

	public IEnumerator RewardsCollect()
	{
		// This call has no finish callback, so the collect button's exit tween runs alongside the
		// cards.
		PlayTween(rewardsExitTweenGroup, collectButton.gameObject);

		// Cards leave in reverse order, and index 0, the last to leave, is the one awaited.
		for (int i = rewardEntries.Count - 1; i >= 0; i--)
		{
			LevelUpRewardEntry rewardEntry = rewardEntries[i];

			// Each card's consume tween runs from its own texture to the softCurrency label.
			rewardEntry.consumeTween.from = rewardEntry.rewardTexture.gameObject.transform;
			rewardEntry.consumeTween.to = softCurrency.gameObject.transform;
			
			if (i > 0)
			{
				rewardEntry.PlayTween(rewardsExitTweenGroup);
				yield return new WaitForSeconds(delayBetweenAwards);
			}
			else
			{
				yield return StartCoroutine(rewardEntry.PlayTweenAndWait(rewardsExitTweenGroup));
			}
		}

		// This flag is set only when Init found currency rewards.
		if(showSoftCurrencyAnimation)
		{
			CollectSoftCurrency();
		}

		currentState = AnimationState.PanelExitPlaying;
		PlayTween(panelExitTweenGroup, AnimationState.PanelExitComplete);
		while (currentState != AnimationState.PanelExitComplete)
		{
			yield return null;
		}
		// A fixed half-second pause follows the panel's exit tween before the coroutine ends.
		yield return new WaitForSeconds(0.5f);
	}

	private void CollectSoftCurrency()
	{
		softCurrency.text = gameSummary.balance.basic.ToString();
		// Only the group changes here, and tweenTarget stays whatever the previous PlayTween call
		// set.
		playTween.tweenGroup = softCurrencyTweenGroup;
	    playTween.Play(true);
	}

	private void CreateRewardEntries()
	{
		// A level with no entry in the settings shows the no-rewards label. A listed level whose
		// unlocks are all hidden or lack an item type creates no cards and leaves that label as it
		// is.
		List<LevelUpUnlockResult> unlocks = GetUnlocks();
		if (unlocks == null)
		{
			noRewardsLabel.gameObject.SetActive(true);
			return;
		}

		foreach (LevelUpUnlockResult unlock in unlocks.Where(unlock => !unlock.hidden && unlock.itemType.HasValue))
		{
			GameObject reward = NGUITools.AddChild(rewardsRoot, rewardEntryPrefab);
			LevelUpRewardEntry rewardEntry = reward.GetComponent<LevelUpRewardEntry>();
			rewardEntry.Init(unlock);
			rewardEntries.Add(rewardEntry);
		}
	}

	private List<LevelUpUnlockResult> GetUnlocks()
	{
		List<LevelUpUnlockResult> unlocks;
		// TryGetValue leaves unlocks null when the level has no entry.
		ApplicationSession.Instance.settings.levelUpUnlocks.TryGetValue(gameSummary.team.level.ToString(), out unlocks);
		return unlocks;
	}

	private void PlayTween(int tweenGroup, AnimationState stateOnComplete)
	{
		PlayTween(tweenGroup, stateOnComplete, this.gameObject);
	}

	private void PlayTween(int tweenGroup, GameObject target)
	{
		playTween.tweenGroup = tweenGroup;
		playTween.tweenTarget = target;
		playTween.Play(true);
	}

	/// <summary>
	/// Every call adds one one-shot onFinished delegate, which is removed after it has fired.
	/// </summary>
	private void PlayTween(int tweenGroup, AnimationState stateOnComplete, GameObject target)
	{
		playTween.tweenGroup = tweenGroup;
		playTween.tweenTarget = target;
		EventDelegate.Add(playTween.onFinished, () =>
		{
			currentState = stateOnComplete;
		}, true);
		playTween.Play(true);
	}
}
