/*
 * Shows the progress-goal tiers from the session in a scroll view, marks the active tier, keeps a
 * countdown running, and animates earning and collecting rewards. Init builds the tier entries and
 * finds the current and next tier. ShowTierProgression, DisplayRewards, CollectRewards,
 * CloseRewards and NextTier then run as steps that depend on those entries. One UIPlayTween is
 * retargeted by tweenGroup for each animation.
 */
using UnityEngine;
using System.Collections;
using System;
using Baseball.DAO.Results;
using System.Collections.Generic;

public class ProgressRewardPanel : BasePanel
{
	//*****************************************
	// Prefabs
	//*****************************************
	public GameObject tierEntry;
	public GameObject rewardEntry;
	public GameObject collectRewardPanel;
	public GameObject timerSection;
	
	//*****************************************
	// References
	//*****************************************
	public UIGrid entryGrid;
	public UIGrid rewardsGrid;
	public UIScrollView scrollView;
	public UICenterOnChild centerChild;
	public UILabel progressRemainingTime;
	public UIButton collectButton;
	public UIButton continueButton;
	public Transform rewardsTransform;
	
	//*****************************************
	// Tweens
	//*****************************************
	[Header("Tweens")]
	public UIPlayTween playTween;
	public int showRewardsTweenGroup = 111;
	public int showCollectButtonTweenGroup = 616;
	public int showContinueButtonTweenGroup = 617;

	//*****************************************
	// Values
	//*****************************************
	public int softCurrencyMediumValue = 500;
	public int softCurrencyLargeValue = 1000;
	public int premiumCurrencyMediumValue = 50;
	public int premiumCurrencyLargeValue = 100;
	
	/// <summary>
	/// Tier entries in reward order; currentTierEntry and nextTierEntry point into this list after
	/// Init.
	/// </summary>
	List<ProgressRewardTierEntry> tiers = new List<ProgressRewardTierEntry>();
	ProgressRewardTierEntry currentTierEntry;
	ProgressRewardTierEntry nextTierEntry;
	List<LevelUpRewardEntry> rewardEntries = new List<LevelUpRewardEntry>();
	/// <summary>
	/// Absolute end time of the goal, read every frame by ProgressTimer.
	/// </summary>
	DateTime endDelta;
	
	bool tweenIsPlaying = false;
	
	/// <summary>
	/// When true, Init marks the previous tier as the active one and lists the rewards earned in
	/// the last game.
	/// </summary>
	public bool ShowTierProgess { get; private set; }
		
	//*****************************************
	// Overrides
	//*****************************************
	public static ProgressRewardPanel Create()
	{
		ProgressRewardPanel panel = PanelHelper.Create<ProgressRewardPanel>(UIRoot.Scaling.ConstrainedOnMobiles);	
		return panel;
	}
	
	public ClickListener CreateClickListener()
	{
		ClickListener cl = new ClickListener();
		cl.Attach(collectButton);
		cl.Attach(continueButton);

		return cl;
	}

	//*****************************************
	// Methods
	//*****************************************	
	public void Init(bool showTierProgression)
	{	
		ShowTierProgess = showTierProgression;
		
		ProgressGoalResult progressGoal = ApplicationSession.Instance.progressGoal;
		
		// The end is the server's now plus endsOnDelta milliseconds; for example, 90000 gives a
		// time 90 seconds after now.
		endDelta = progressGoal.now.AddMilliseconds(progressGoal.endsOnDelta);
		
		// The previous tier is used when showing progression, and the current tier otherwise.
		ProgressRewardDefResult rewardDef = ShowTierProgess ? ProgressLogic.PreviousTier : ProgressLogic.CurrentTier;
		
		
		// The countdown is hidden while a win streak is active.
		timerSection.SetActive(!ApplicationLogic.IsWinStreakActive);
		
		bool tierFound = false;
		GameObject centerOnTier = null;
		int tierIndex = 0;
		// Each reward becomes a tier entry. The one equal to rewardDef becomes current, and the
		// first entry after it becomes next. If none matches, both stay null and tierIndex stays
		// 0.
		foreach( ProgressRewardDefResult r in progressGoal.rewards )
		{
			GameObject newTier = NGUITools.AddChild(entryGrid.gameObject, this.tierEntry);
			ProgressRewardTierEntry tierEntry = newTier.GetComponent<ProgressRewardTierEntry>();
			tierEntry.Init(r, rewardDef, this);
			tiers.Add(tierEntry);
		
			//We are on our current tier
			if( r == rewardDef )
			{
				centerOnTier = newTier;
				tierIndex = progressGoal.rewards.IndexOf(r);
				currentTierEntry = tierEntry;
				
				tierFound = true;
			}
			
			//If we found our tier and the next tier is not set, set it
			else if( tierFound && nextTierEntry == null )
			{	
				nextTierEntry = tierEntry;
			}
		}
		
		//Timer!
		StartCoroutine(ProgressTimer());
		
		//Only center on our tier if it's at least the 3rd tier
		if( tierIndex < 2 )
			centerOnTier = null;
		
		// By here centerOnTier is null for the first two tiers (index 0 or 1), so only index 2 or
		// later is scrolled into view. The time stamp is used only in the log line.
		float myTime = TimeHelper.InTime();
		
		Debug.Log(TimeHelper.OutTime(myTime) + ": Starting Init Scrollview");
		
		//Set scroll view position
		StartCoroutine(InitScrollViewPosition(centerOnTier));
		
		//If we are showing our tier progression (NOT our next tier) then show the rewards we are waiting to collect from the game end
		if(showTierProgression)
			CreateRewards(ApplicationSession.Instance.activeGameSession.gameSummary.leaderboardRewardsItemContainer);
			
		Debug.Log("panel inited");
	}
	
	ItemContainerResult CreateDummyData()
	{
		ItemContainerResult itemContainer = new ItemContainerResult();
		itemContainer.displayItems = new List<ItemResult>();
		ItemResult item1 = new ItemResult();
		item1.itemType = ItemType.Bundle;
		item1.quantity = 2;
		item1.displayName = "PACKZZZ";
		
		ItemResult item2 = new ItemResult();
		item2.itemType = ItemType.EnergizePitcher;
		item2.quantity = 3;
		item2.displayName = "ENERGIIIIZZZE";
		
		ItemResult item3 = new ItemResult();
		item3.itemType = ItemType.BatterIntervention;
		item3.quantity = 1;
		item3.displayName = "BATTER INTERVENTION";
		
		itemContainer.displayItems.Add(item1);
		itemContainer.displayItems.Add(item2);
		itemContainer.displayItems.Add(item3);
		
		return itemContainer;
	}
	
	/// <summary>
	/// Refreshes the label every frame with no exit condition; it ends only when the panel's
	/// coroutines stop or the panel is destroyed.
	/// </summary>
	IEnumerator ProgressTimer()
	{
		while(true)
		{
			progressRemainingTime.text = TimeHelper.RemainingDeltaTime(endDelta);
			yield return null;
		}
	}
	
	IEnumerator InitScrollViewPosition(GameObject centerOn)
	{
		// The reset finishes before centering starts, so centering always moves from the top
		// position.
		yield return StartCoroutine(ResetScrollView());
		yield return StartCoroutine(CenterScrollView(centerOn));
	}
	
	IEnumerator ResetScrollView()
	{
		//Wait a tick for UIGrid to reposition
		yield return StartCoroutine(OneTick(entryGrid));
		
		// One more frame is waited after the grid tick before the view is reset.
		yield return null;
		
		//Position the scrollview to the top
		scrollView.ResetPosition();
	}
	
	IEnumerator CenterScrollView(GameObject centerOn)
	{
		// A null target turns centering off and leaves the view at its reset position.
		if(centerOn == null)
		{
			centerChild.enabled = false;
			yield break;
		}
				
		yield return null;
		
		centerChild.enabled = true;
		// This replaces any earlier onFinished and turns the component off once the move ends, so
		// it stops pulling the view toward that child.
		centerChild.onFinished = () => {
			centerChild.enabled = false;
		};
		centerChild.CenterOn(centerOn.transform);
	}
	
	void CreateRewards(ItemContainerResult itemContainer)
	{
		// One entry per display item, kept so that CollectRewards can fly them out.
		foreach( ItemResult item in itemContainer.displayItems )
		{
			GameObject newReward = NGUITools.AddChild(rewardsGrid.gameObject, this.rewardEntry);
			LevelUpRewardEntry rewardEntry = newReward.GetComponent<LevelUpRewardEntry>();
			rewardEntry.Init(item);
			rewardEntries.Add(rewardEntry);
		}
	}
	
	public IEnumerator ShowTierProgression()
	{
		// Waits for the current tier's progress sequence, then one more second.
		yield return StartCoroutine(currentTierEntry.StartProgressSequence());
		
		yield return new WaitForSeconds(1f);
	}
	
	public void DisplayRewards()
	{
		// The rewards group and the collect button group both play forward.
		playTween.tweenGroup = showRewardsTweenGroup;
		playTween.Play(true);
		
		playTween.tweenGroup = showCollectButtonTweenGroup;
		playTween.Play(true);
	}
	
	public IEnumerator CloseRewards()
	{
		tweenIsPlaying = true;
		
		playTween.tweenGroup = showRewardsTweenGroup;
		// The callback only clears the flag; the rewards group then plays backward and the loop
		// waits for it.
		EventDelegate.Add(playTween.onFinished, () => 
		{
			tweenIsPlaying = false;
		});

		playTween.Play(false);
		
		while(tweenIsPlaying)
			yield return null;
	}
	
	public IEnumerator CollectRewards()
	{	
		// The collect button is hidden first by playing its group backward.
		playTween.tweenGroup = showCollectButtonTweenGroup;
		playTween.Play(false);
		
		// The list is reversed in place, so the last created entry flies first; a second call
		// flips the order back.
		rewardEntries.Reverse();
		foreach( LevelUpRewardEntry entry in rewardEntries )
		{
			// Every TweenTransform under the entry is retargeted to rewardsTransform before group
			// 4 plays; the next entry follows 0.5 s later.
			TweenTransform[] transformTweens = entry.gameObject.GetComponentsInChildren<TweenTransform>();
			for(int i = 0; i < transformTweens.Length; i++)
				transformTweens[i].to = rewardsTransform;
		
			entry.PlayTween(4);
			yield return new WaitForSeconds(0.5f);
		}

	}
	
	public IEnumerator NextTier()
	{	
		// Marks the current tier complete and fades it out; with no next tier, nothing else
		// happens.
		currentTierEntry.completeSection.SetActive(true);		
		yield return StartCoroutine(currentTierEntry.FadeOutCurrentTier());
		
		if(nextTierEntry != null)
		{
			// Only an index above 1, meaning the third tier or later, scrolls; at index 1 the next
			// tier fades in without moving the view.
			int centerOnIndex = ApplicationSession.Instance.progressGoal.rewards.IndexOf(nextTierEntry.rewardDef);
			
			//Animate scroll view to center on next tier if it's the 3rd tier or higher
			if( centerOnIndex > 1 )
				yield return StartCoroutine(CenterScrollView(nextTierEntry.gameObject));
			
			yield return StartCoroutine(nextTierEntry.FadeInCurrentTier());
		}
	}
	
	public void ShowContinueButton(bool show)
	{
		// true plays the continue button group forward, and false plays it backward.
		playTween.tweenGroup = showContinueButtonTweenGroup;
		playTween.Play(show);
	}
}
