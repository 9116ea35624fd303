/*
 * Shows one day's reward on the daily login screen and plays the animation for its collection
 * state. Init clones the reward prefab under rewardLocator and sets up its ItemEntry.
 * PlayCollectionStateAnimation then runs tween groups on the shared playTween according to the
 * state. Init must come first, because the collected and collecting animations call
 * itemEntry.SetCompleted.
 */
using System.Collections;

using Baseball.DAO.Results;

using UnityEngine;


public class DailyLoginRewardEntry : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject rewardEntryPrefab;

    [Header("Game Objects")]
    public GameObject rewardLocator;
    public GameObject fxTexturesContainer;

    [Header("Tweens")]
    public UIPlayTween playTween;

    /// <summary>
    /// Tween group ids passed to playTween; each must match a group configured on the tweens in the
    /// prefab.
    /// </summary>
    public int rewardCollectTweenGroup = 630;
    public int markRewardLockedTweenGroup = 632;
    public int markReadyToCollectTweenGroup = 634;
    public int markAlreadyCollectedTweenGroup = 635;
    public int increaseScaleTweenGroup = 636;

    /// <summary>
    /// Set at the end of InitRewardItem; calling Init again replaces this reference, and the
    /// earlier clone stays under rewardLocator.
    /// </summary>
    private ItemEntry itemEntry;

    public void Init(ItemResult itemResult, ItemSize itemSize, bool isInvertedTooltip = false)
    {
        InitRewardItem(itemResult, itemSize, isInvertedTooltip);
    }

    private void InitRewardItem(ItemResult itemResult, ItemSize itemSize,
        bool isInvertedTooltip = false)
    {
        ItemEntry itemEntry = CreateRewardEntry(itemResult, isInvertedTooltip);
        // An inverted tooltip sits on top; otherwise it sits at the bottom.
        ItemEntry.TooltipLocation tooltipLoc =
            isInvertedTooltip ? ItemEntry.TooltipLocation.Top : ItemEntry.TooltipLocation.Bottom;

        // Clubhouse currency items are set up through the asset-URL path, and all other items
        // through ItemEntry.Init.
        if (ClubhouseCurrencyLogic.IsClubhouseCurrencyItemType(itemResult.itemType))
        {
            RewardLogic.InitRewardUsingItemAssetUrl(itemEntry, itemResult, false, itemSize, tooltipLoc);
        }
        else
        {
            itemEntry.Init(itemResult, tooltipLoc);
        }

        itemEntry.SetTooltipGlobalScaleToReadableSize();
        this.itemEntry = itemEntry;
    }

    /// <summary>
    /// Adds the prefab as a child of rewardLocator and returns its ItemEntry, so the prefab must
    /// carry that component.
    /// </summary>
    private ItemEntry CreateRewardEntry(ItemResult item, bool isInvertedTooltip = false)
    {
        GameObject clone = NGUITools.AddChild(rewardLocator, rewardEntryPrefab);
        ItemEntry itemEntry = clone.GetComponent<ItemEntry>();
        return itemEntry;
    }

    public enum CollectionState
    {
        AlreadyCollected,
        ReadyToCollect,
        Collecting,
        Locked
    }

    public IEnumerator PlayCollectionStateAnimation(CollectionState collectionState)
    {
        // The scale-up tween is started but not awaited, so it runs alongside the state tween
        // below.
        StartCoroutine(PlayIncreaseScaleAnimation());
        // The effect textures are visible only during the Collecting state and are hidden for
        // every other state.
        fxTexturesContainer.SetActive(collectionState == CollectionState.Collecting);

        // The coroutine finishes when the state's tween group finishes.
        switch (collectionState)
        {
            case CollectionState.AlreadyCollected: yield return StartCoroutine(MarkAlreadyCollected());
                break;
            case CollectionState.ReadyToCollect: yield return StartCoroutine(MarkReadyToCollect());
                break;
            case CollectionState.Collecting: yield return StartCoroutine(PlayCollectAnimation());
                break;
            case CollectionState.Locked: yield return StartCoroutine(MarkLocked());
                break;
            default:
                Debug.LogWarning("collection state of " + collectionState + " is not recognized");
                break;
        }
    }

    private IEnumerator PlayIncreaseScaleAnimation()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, increaseScaleTweenGroup,
            AnimationOrTween.Direction.Forward));
    }

    private IEnumerator MarkAlreadyCollected()
    {
        // mark reward pictures in previous day as already collected
        itemEntry.SetCompleted();
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, markAlreadyCollectedTweenGroup,
            AnimationOrTween.Direction.Forward));
    }

    private IEnumerator MarkReadyToCollect()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, markReadyToCollectTweenGroup,
            AnimationOrTween.Direction.Forward));
    }

    private IEnumerator PlayCollectAnimation()
    {
        // The item is marked completed before the collect tween plays, just as in
        // MarkAlreadyCollected.
        itemEntry.SetCompleted();
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, rewardCollectTweenGroup,
            AnimationOrTween.Direction.Forward));
    }

    private IEnumerator MarkLocked()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, markRewardLockedTweenGroup,
            AnimationOrTween.Direction.Forward));
    }
}
