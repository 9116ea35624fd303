/*
 * Runs the daily login reward screen. It shows a month header, a grid of the month's rewards, and
 * an info area that switches between today's reward and an explanation of the reward system. Init
 * builds everything with the grid entries hidden. Callers then drive the sequence through
 * coroutines they can wait on: reveal the panel, reveal the rewards, show the collect button, play
 * the collect animation, then hide. Panel-level tweens all run on the single playTween, chosen by
 * tween group number and played forward to show or in reverse to hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class DailyLoginPanel : BasePanel
{
	public enum InfoView
	{
		TodaysRewards,
		DailyLoginRewardSystem
	}

	[Header("Prefabs")] 
	public GameObject loginRewardEntryPrefab;

	[Header("Game Objects")] 
	public GameObject todaysRewardsInfoContainer;
	public GameObject loginRewardOnInfoSectionLocator;
	public GameObject rewardSystemInfoContainer;

	[Header("Grids")] 
	public UIGrid loginRewardsGrid;
	
	[Header("Labels")] 
	public UILabel currentMonthHeaderLabel;
	public UILabel todaysRewardNameLabel;

	[Header("Buttons")] 
	public UIButton viewDailyLoginRewardSystemInfoButton;
	public UIButton viewTodaysRewardsButton;
	public UIButton collectRewardButton;
	
	[Header("Tween")]
	public UIPlayTween playTween;

	[Header("Settings")] 
	public float loginRewardAnimationWaitTime = 0.1f;
	
	/// <summary>
	/// Starts true so the first SetCurrentInfoView only shows a view, with nothing to hide; nothing
	/// shown sets it back to true.
	/// </summary>
	private bool isInfoAreaHidden = true;
	private InfoView currentInfoView;
	
	private List<DailyLoginRewardEntry> allLoginRewardsOnGrid = new List<DailyLoginRewardEntry>();
	/// <summary>
	/// The grid entry for today's reward. It stays null when no item in the list matches
	/// todaysLoginReward.
	/// </summary>
	private DailyLoginRewardEntry loginRewardOnGridToCollect;
	/// <summary>
	/// A large copy of today's reward in the info area, animated alongside the grid entry when
	/// collected.
	/// </summary>
	private DailyLoginRewardEntry loginRewardOnInfoSection;
	
	/// <summary>
	/// Group numbers select which tweens under playTween run. The collect-button group and the
	/// screen group each play forward to show and in reverse to hide, and both info containers
	/// share infoRevealTweenGroup.
	/// </summary>
	public int showCollectButtonTweenGroup = 1;
	public int screenRevealTweenGroup = 5;
	public int infoRevealTweenGroup = 6;

	public static DailyLoginPanel Create()
    {
        var panel = PanelHelper.Create<DailyLoginPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClickListener()
    {
        var clickListener = new ClickListener();
        clickListener.Attach(viewDailyLoginRewardSystemInfoButton);
        clickListener.Attach(viewTodaysRewardsButton);
        clickListener.Attach(collectRewardButton);
        return clickListener;
    }

	/// <summary>
	/// todaysLoginReward feeds both the info section label and the search for today's entry in the
	/// grid.
	/// </summary>
	public void Init(List<ItemResult> dailyLoginRewards, ItemResult todaysLoginReward)
	{
		InitHeaderLabel();
		InitInfoSection(todaysLoginReward);
		InitRewardsGrid(dailyLoginRewards, todaysLoginReward);
	}

	private DailyLoginRewardEntry CreateLoginRewardEntry(GameObject parent, GameObject loginRewardEntryPrefab)
	{
		var go = NGUITools.AddChild(parent, loginRewardEntryPrefab);
		return go.GetComponent<DailyLoginRewardEntry>();
	}

	private void InitHeaderLabel()
	{
		// The month comes from the UTC clock, so near a month boundary it can differ from the
		// device's local month.
		var monthName = DateTime.UtcNow.ToString("MMMM");
		currentMonthHeaderLabel.text = monthName + " LOGIN REWARDS";
	}

	private void InitInfoSection(ItemResult itemResult)
	{
		todaysRewardNameLabel.text = itemResult.displayName;
		InitLoginRewardOnInfoSection(itemResult);
	}

	private void InitLoginRewardOnInfoSection(ItemResult item)
	{
		var go = NGUITools.AddChild(loginRewardOnInfoSectionLocator, loginRewardEntryPrefab);
		var entry = go.GetComponent<DailyLoginRewardEntry>();
		entry.Init(item, ItemSize.Large, false);
		
		// Started without waiting, so the info copy begins its ready-to-collect animation while
		// Init carries on.
		StartCoroutine(entry.PlayCollectionStateAnimation(DailyLoginRewardEntry.CollectionState.ReadyToCollect));
		
		loginRewardOnInfoSection = entry;
	}

	/// <summary>
	/// First call shows newInfoView and records it as currentInfoView; a later call for that
	/// same view is then ignored.
	/// </summary>
	public IEnumerator SetCurrentInfoView(InfoView newInfoView)
	{
		if (isInfoAreaHidden)
		{
			yield return StartCoroutine(ShowInfoView(infoView: newInfoView));
			isInfoAreaHidden = false;
			currentInfoView = newInfoView;
			yield break;
		}
		if (newInfoView == currentInfoView) yield break;

		// Reached only after the info area was shown once and a different view is requested.
		yield return StartCoroutine(ChangeInfoView(oldInfoView: currentInfoView, newInfoView: newInfoView));
	}

	private IEnumerator ChangeInfoView(InfoView oldInfoView, InfoView newInfoView)
	{
		// Both steps use the same tween group on playTween, so the old view is fully hidden before
		// the new one starts showing.
		yield return StartCoroutine(HideInfoView(oldInfoView));
		yield return StartCoroutine(ShowInfoView(newInfoView));
		
		currentInfoView = newInfoView;
	}

	private IEnumerator HideInfoView(InfoView infoView)
	{
		var infoViewContainer = GetInfoContainerForInfoView(infoView);
		// A missing or already inactive container is skipped, so the reverse tween never plays for
		// a view that isn't on screen.
		if (infoViewContainer == null || !infoViewContainer.activeInHierarchy)
		{
			yield break;
		}
		
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, infoRevealTweenGroup, AnimationOrTween.Direction.Reverse));
		// Deactivated only after the reverse tween finishes, so the hide animation stays visible.
		infoViewContainer.SetActive(false);
	}

	private GameObject GetInfoContainerForInfoView(InfoView infoView)
	{
		switch (infoView)
		{
			case InfoView.TodaysRewards:
				return todaysRewardsInfoContainer;
			case InfoView.DailyLoginRewardSystem:
				return rewardSystemInfoContainer;
			default:
				Debug.LogWarning("InfoView enum value of " + infoView + " is not recognized");
				return null;
		}
	}
	
	private IEnumerator ShowInfoView(InfoView infoView)
	{
		var infoViewContainer = GetInfoContainerForInfoView(infoView);
		if (infoViewContainer == null)
		{
			Debug.LogWarning("the info view of " + infoView + " that you are trying to show is null");
			yield break;
		}

		// Activated before the tween so the reveal animation plays on visible content.
		infoViewContainer.SetActive(true);
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, infoRevealTweenGroup, AnimationOrTween.Direction.Forward));
	}

	private void InitRewardsGrid(List<ItemResult> dailyLoginRewards, ItemResult todaysLoginReward)
	{
		var index = 0;
		// With maxPerLine 7, indices 0 to 6 form the first row. If maxPerLine is 0, no entry
		// counts as first row.
		var maxPerLine = loginRewardsGrid.maxPerLine;
		
		foreach (var loginRewardItem in dailyLoginRewards)
		{
			var loginReward = CreateLoginRewardEntry(loginRewardsGrid.gameObject, this.loginRewardEntryPrefab);
			loginReward.gameObject.name = index.ToString();
			var isFirstRow = index < maxPerLine;
			
			loginReward.Init(loginRewardItem, ItemSize.Small, isFirstRow);
			// Kept hidden until RevealRewards switches entries on one by one.
			loginReward.gameObject.SetActive(false);

			allLoginRewardsOnGrid.Add(loginReward);
			// Compared with ==; if nothing matches, RevealRewards marks every entry as already
			// collected.
			if (loginRewardItem == todaysLoginReward)
			{
				loginRewardOnGridToCollect = loginReward;
			}

			index++;
		}
	}

	public IEnumerator RevealRewards()
	{
		// Started without waiting, so it runs alongside the reveal loop below.
		StartCoroutine(OneTick(grid: loginRewardsGrid));
		
		bool hasRevealedLoginRewardToCollect = false;
		// Entries before today's become AlreadyCollected, today's becomes ReadyToCollect, and
		// later ones become Locked. For five entries with today at index 2, this gives collected,
		// collected, ready, locked, locked.
		foreach (var loginReward in allLoginRewardsOnGrid)
		{
			loginReward.gameObject.SetActive(true);

			if (hasRevealedLoginRewardToCollect)
			{
				SetRewardCollectionState(loginReward, DailyLoginRewardEntry.CollectionState.Locked);
			}
			else if (loginReward == loginRewardOnGridToCollect)
			{
				SetRewardCollectionState(loginReward, DailyLoginRewardEntry.CollectionState.ReadyToCollect);
				hasRevealedLoginRewardToCollect = true;
			}
			else
			{
				SetRewardCollectionState(loginReward, DailyLoginRewardEntry.CollectionState.AlreadyCollected);
			}
			
			// This spaces out the reveals. With the default 0.1 s, thirty entries take about three
			// seconds.
			yield return new WaitForSeconds(loginRewardAnimationWaitTime);
		}
	}
	
	private void SetRewardCollectionState(DailyLoginRewardEntry loginReward, DailyLoginRewardEntry.CollectionState collectionState)
	{
		// Not waited on, so each entry's animation overlaps the next entry's reveal.
		StartCoroutine(loginReward.PlayCollectionStateAnimation(collectionState));
	}

	public IEnumerator RevealPanel()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, screenRevealTweenGroup, AnimationOrTween.Direction.Forward));
	}

	public IEnumerator PlayShowCollectButtonAnimation()
	{
		// The button is activated before its show tween plays forward.
		collectRewardButton.gameObject.SetActive(true);
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showCollectButtonTweenGroup, AnimationOrTween.Direction.Forward));
	}

	public IEnumerator PlayRewardCollectAnimation()
	{
		// The info copy is animated only when it is active and enabled, and it is not waited on.
		if (loginRewardOnInfoSection.isActiveAndEnabled)
		{
			StartCoroutine(loginRewardOnInfoSection.PlayCollectionStateAnimation(DailyLoginRewardEntry.CollectionState.Collecting));
		}
		
		// Only the grid entry's collect animation decides when this coroutine ends.
		yield return StartCoroutine(loginRewardOnGridToCollect.PlayCollectionStateAnimation(DailyLoginRewardEntry.CollectionState.Collecting));
	}

	public IEnumerator PlayHideCollectButtonAnimation()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showCollectButtonTweenGroup, AnimationOrTween.Direction.Reverse));
		// The button is deactivated only after the reverse tween has played it out.
		collectRewardButton.gameObject.SetActive(false);
	}

	public IEnumerator HidePanel()
	{
		// This reverses the reveal group that RevealPanel played forward.
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, screenRevealTweenGroup, AnimationOrTween.Direction.Reverse));
	}
}
