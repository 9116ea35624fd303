/*
 * Runs a pack-opening sequence on an NGUI panel. The static factory builds the panel and can take
 * a reward tier from a display name, and Init stores the item container and counts the packs to
 * open. Coroutines then show a pack selector, reveal the chosen pack's rewards in a standard or
 * premium reveal container, and collect them. One UIPlayTween is shared by every animation; its
 * group and target are set before each play, and methods that point it at the header set it back
 * to the panel afterward. HavePacksToProcess compares the selector's selected count with the
 * counted packs to tell whether another round remains.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;

public class PackOpeningPanel : BasePanel
{
	[Header("Tweens")]
	public UIPlayTween playTween;
	public int hideHeaderTweenGroup = 50;
	public int beginPackSelectTweenGroup = 57;
	public int showCollectTweenGroup = 95;
	public int hideCollectTweenGroup = 96;
	
	[Header("Pack Selection Prefab")]
	public GameObject packSelectorPrefab;
	
	[Header("Pack Selection Locator")]
	public GameObject packSelectorLocator;
	
	[Header("Header")]
	public GameObject header;
	public UILabel headerLabel;

	[Header("Rewards Reveal")]
	public GameObject collectLocator;
	
	[Header("Animation Timing")]
	public float showPackSelectionTime = 0.6f;
	public float showCollectButtonTime = 0.25f;
	
	[Header("RevealPrefabs")]
	public GameObject standardRevealPrefab;
	public GameObject premiumRevealPrefab;

	[Header("RevealLocators")]
	public GameObject revealContainerLocator;
	
	[Header("Buttons")]
	public UIButton collectButton;
	
    /// <summary>
    /// DisplayRewards treats a container with more than 5 display items as premium, and
    /// PacksToProcess keeps only sub-containers with exactly 5 or 12 items.
    /// </summary>
    const int kStandardContainerSize = 5;
    const int kPremiumContainerSize = 12;
	
    /// <summary>
    /// Set by PacksToProcess to the number of sub-containers left after filtering, or to 1 when
    /// there are none.
    /// </summary>
    int totalPacksToProcess;

    /// <summary>
    /// When false, ShowPackSelection skips the packs animation and DisplayRewards uses rewardTier,
    /// taken from the name, instead of asking the selector.
    /// </summary>
    bool showPackSelection;
	/// <summary>
	/// Keeps its default value when the display name is null or contains none of the three tier
	/// words.
	/// </summary>
	RewardTier rewardTier;
    ItemContainerResult itemData;

    PackSelector packSelector;
    PackRevealContainer container;
    
    public static PackOpeningPanel Create(bool showPackSelection, string displayName)
    {
		PackOpeningPanel pack = PanelHelper.Create<PackOpeningPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
        pack.showPackSelection = showPackSelection;
        if (displayName != null)
        {
			pack.ExtractTierFromName(displayName);
        }
        return pack;
    }
    
    /// <summary>
    /// Returns an empty listener until InitPackSelector has created the selector, and the
    /// selector's own listener after that.
    /// </summary>
    public ClickListener CreateClickListener()
    {
		ClickListener clickListener = new ClickListener();
		if (packSelector != null) {
			clickListener = packSelector.CreateClickListener();
		}
		return clickListener;
    }
	
	/// <summary>
	/// PacksToProcess changes the given container's subContainers list in place and sets the header
	/// text.
	/// </summary>
	public void Init(ItemContainerResult itemContainer)
    {
        itemData = itemContainer;
		PacksToProcess();
    }
    
    public void InitPackSelector()
    {
		if (packSelector == null) {
			// Only the first call instantiates the selector under its locator; ShowPackSelection
			// uses packSelector directly, so this must run before it.
			GameObject go = NGUITools.AddChild(packSelectorLocator, packSelectorPrefab);
			packSelector = go.GetComponent<PackSelector>();
		}
    }
	
	public IEnumerator ShowPackSelection()
	{
		playTween.tweenTarget = header;
		PlayTweenHelper.PlayTweenGroup(playTween, beginPackSelectTweenGroup, AnimationOrTween.Direction.Forward);
		// The target goes back to the panel so later tween plays animate the panel rather than the
		// header.
		playTween.tweenTarget = gameObject;
        
        // The selector is activated even when showPackSelection is false; only the packs animation
        // is skipped.
        packSelector.gameObject.SetActive(true);
        if (showPackSelection) {
			yield return StartCoroutine(packSelector.ShowPacks(itemData));
		}
    }
	
	public IEnumerator SelectPack(PackOpeningEntry packEntry)
	{
        playTween.tweenTarget = header;
		PlayTweenHelper.PlayTweenGroup(playTween, hideHeaderTweenGroup, AnimationOrTween.Direction.Forward);
		playTween.tweenTarget = gameObject;

		if (packSelector != null) {
			yield return StartCoroutine(packSelector.SelectPack(packEntry));
		}
		// Rewards are revealed only after the selector's selection animation ends, and the
		// selector is hidden only once the reveal coroutine has finished.
		yield return StartCoroutine(DisplayRewards(packEntry.ItemContainer));
		
		packSelector.gameObject.SetActive(false);
	}

	public IEnumerator DisplayRewards(ItemContainerResult itemContainer)
    {
		RewardTier tier;
        if (!showPackSelection) {
            tier = rewardTier;
        } else {
			tier = packSelector.Tier(itemContainer);
		}
        // Example: 12 display items gives premium, 5 gives standard, and 6 also counts as premium
        // because only "more than 5" is tested.
        bool isPremiumPack = itemContainer.displayItems.Count > kStandardContainerSize;
        
        GameObject revealPrefab = isPremiumPack ? premiumRevealPrefab : standardRevealPrefab;
        // Each call makes a new reveal container; the field keeps only the latest one, which
        // CollectRewards and FadeOutAndExit destroy.
        GameObject go = NGUITools.AddChild(revealContainerLocator, revealPrefab);
        container = go.GetComponent<PackRevealContainer>();
        container.Init(itemContainer, tier);
        yield return StartCoroutine(container.RevealRewards());
        PlayTween(showCollectTweenGroup);
        // Waits showCollectButtonTime (0.25 s by default) after starting the collect-button group,
        // so the caller resumes once the button is showing.
        yield return new WaitForSeconds(showCollectButtonTime);
    }

    public IEnumerator CollectRewards(ItemContainerResult itemContainer)
    {
		// The hide group is aimed at the collect button, not the panel.
		PlayTween(hideCollectTweenGroup, collectButton.gameObject);
		GameObject collectRoot = collectLocator;
        yield return StartCoroutine(container.CollectRewards(collectRoot.transform));
        // The container is destroyed only while packs remain, so the last pack's rewards stay on
        // screen until FadeOutAndExit removes them.
        if (HavePacksToProcess)
        {
            Destroy(container.gameObject);
        }
    }
    
    public IEnumerator FadeOutAndExit()
    {
        // Waits showPackSelectionTime (0.6 s by default) before removing the last reveal
        // container.
        yield return new WaitForSeconds(showPackSelectionTime);
        if (container != null) {
            Destroy(container.gameObject);
        }
    }
		
	private void ExtractTierFromName( string name )
    {
        // Lowercasing makes the match case-insensitive; checks run in order, so a name with both
        // "bronze" and "gold" gives Bronze.
        name = name.ToLower();
        if ( name.Contains("bronze") ) {
			rewardTier = RewardTier.Bronze;
        } else if ( name.Contains("silver") ) {
			rewardTier = RewardTier.Silver;
        } else if ( name.Contains("gold") ) {
		    rewardTier = RewardTier.Gold;
        }
	}
	
	private bool HasSubContainers {
		get {
			return itemData.subContainers != null && itemData.subContainers.Count > 0;
		}
	}

	private void PacksToProcess()
    {
	    if (HasSubContainers) {
	        // Example: sub-containers holding 5, 12 and 3 items become two, since the 3-item one
	        // is removed from itemData's own list.
	        itemData.subContainers.RemoveAll((ItemSubContainerResult sc) => sc.container.displayItems.Count != kStandardContainerSize && sc.container.displayItems.Count != kPremiumContainerSize);
			totalPacksToProcess = itemData.subContainers.Count;
        } else {
            totalPacksToProcess = 1;
        }
        // The plural header is used only when more than one pack was counted.
        headerLabel.text = totalPacksToProcess > 1 ? StringTable.GetExpandedString("packopening.header.multiple") : StringTable.GetExpandedString("packopening.header.single");
    }
    	
	[HideInInspector]
	public bool HavePacksToProcess {
        get {
        	// Example: with 3 packs counted and 2 selected this is true; it stays false until the
        	// selector exists.
        	return packSelector != null && packSelector.SelectedCount < totalPacksToProcess;
        }
    }
	
	/// <summary>
	/// With no target given, the panel itself is animated; Play(true) runs the group forward.
	/// </summary>
	private void PlayTween(int tweenGroup, GameObject tweenTarget = null)
	{
		playTween.tweenGroup = tweenGroup;
		playTween.tweenTarget = tweenTarget != null ? tweenTarget : gameObject;
		playTween.Play(true);
	}
}
