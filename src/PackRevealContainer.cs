using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

/// <summary>
/// Lays out and animates the contents of one opened pack. Init keeps the container, adds a
/// tier-specific count banner, creates one PackOpeningRevealEntry per item locator and sets the
/// header. RevealRewards then opens the pack, brings the tiles in and reveals them in creation
/// order. Player cards get the centered cycling sequence, other items get a short reveal, and a
/// duplicate-logo stamp runs at the end when there is one. CollectRewards moves each tile to a
/// given transform. Both coroutines point the shared playTween at each tile in turn and set it back
/// to this object afterwards.
/// </summary>
public class PackRevealContainer : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject bronzePrefab;
    public GameObject silverPrefab;
    public GameObject goldPrefab;
    public GameObject revealEntryPrefab;

    [Header("Labels")]
    public UILabel header;

    [Header("ItemLocators")]
    public List<GameObject> itemLocators;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int openPackTweenGroup = 52;
    public int rewardEnterTweenGroup = 53;
    public int rewardRevealTweenGroup = 54;
    public int rewardCollectTweenGroup = 56;
    public int playerRevealStartTweenGroup = 80;
    public int playerRevealEndTweenGroup = 81;
    public int nonPlayerRevealTweenGroup = 82;
    public int centerPlayerTweenGroup = 90;
    public int unCenterPlayerTweenGroup = 91;
    public int showCollectTweenGroup = 95;

    // Times are used for hard coded waiting between parts of the animation
    // Timings should be changed to reflect animation times set in the prefab.
    // The alternative here would be to do this programmatically and generate
    // the time from even durations.
    [Header("Animation Timing")]
    public float packSelectedGoToRewardsTime = .5f;
    public float showHiddenItemTime = .1f;
    public float showActualItemTime = .25f;
    public float collectItemTime = .2f;
    public float centerPlayerTime = .2f;
    public float blankPlayerHoldTime = .5f;

    /// <summary>
    /// Entries are kept in locator order, which is also their order in displayItems.
    /// </summary>
    List<PackOpeningRevealEntry> allRewards = new List<PackOpeningRevealEntry>();
    PackOpeningRevealEntry dupeLogoEntry;
    ItemContainerResult itemContainer;

    public void Init(ItemContainerResult itemContainer, RewardTier tier)
    {
        this.itemContainer = itemContainer;

        // itemContainer must be set here because RevealRewards later reads its item count and dupe
        // coins.
        CreateType(tier, itemContainer.displayItems.Count);
        CreateCards(itemContainer, tier);
        SetHeader(tier, itemContainer.displayItems.Count);
    }

    public IEnumerator RevealRewards()
    {
        PlayTweenHelper.PlayTweenGroup(playTween, openPackTweenGroup, AnimationOrTween.Direction.Forward);
        yield return new WaitForSeconds(packSelectedGoToRewardsTime);

        PlayTweenHelper.PlayTweenGroup(playTween, rewardEnterTweenGroup, AnimationOrTween.Direction.Forward);
        // The wait grows with the item count: 8 items at 0.1 s gives 0.8 s.
        yield return new WaitForSeconds (showHiddenItemTime * itemContainer.displayItems.Count);

        foreach(PackOpeningRevealEntry pore in allRewards)
        {
            playTween.tweenTarget = pore.gameObject;

            PlayTweenHelper.PlayTweenGroup(playTween, rewardRevealTweenGroup, AnimationOrTween.Direction.Forward);

            // Player cards start their reveal with no wait and are handled in the block below.
            // Other items wait showActualItemTime so they appear one after another.
            if (pore.IsPlayerCard)
            {
                PlayTweenHelper.PlayTweenGroup(playTween, playerRevealStartTweenGroup, AnimationOrTween.Direction.Forward);
            }
            else
            {
                PlayTweenHelper.PlayTweenGroup(playTween, nonPlayerRevealTweenGroup, AnimationOrTween.Direction.Forward);
                yield return new WaitForSeconds(showActualItemTime);
            }

            if (pore.IsPlayerCard)
            {
                PlayTweenHelper.PlayTweenGroup(playTween, centerPlayerTweenGroup, AnimationOrTween.Direction.Forward);
                yield return new WaitForSeconds(centerPlayerTime);
                // Centering and the blank hold together pause 0.2 + 0.5 = 0.7 s with the defaults
                // before cycling starts.
                yield return new WaitForSeconds(blankPlayerHoldTime);

                // The loop waits for the whole cycling sequence before it uncenters this card.
                yield return StartCoroutine(pore.ShowPlayerCyclingDrama());

                PlayTweenHelper.PlayTweenGroup(playTween, unCenterPlayerTweenGroup, AnimationOrTween.Direction.Forward);
                yield return new WaitForSeconds(centerPlayerTime);

                PlayTweenHelper.PlayTweenGroup(playTween, playerRevealEndTweenGroup, AnimationOrTween.Direction.Forward);
            }
        }

        // The target goes back to this object so later tween plays on this container are not aimed
        // at the last tile.
        playTween.tweenTarget = this.gameObject;

        // dupeLogoEntry is set only when dupeLogoCoins was non-null in CreateCards, so Value is
        // present here.
        if (dupeLogoEntry != null)
        {
            yield return StartCoroutine(ShowDupeLogoDrama(itemContainer.dupeLogoCoins.Value));
        }
    }

    public IEnumerator CollectRewards(Transform collectRoot)
    {
        foreach(PackOpeningRevealEntry pore in allRewards)
        {
            playTween.tweenTarget = pore.gameObject;
            // Each tile's collect tween is aimed at the caller's transform before the collect
            // group plays.
            pore.collectTransformTween.to = collectRoot;

            PlayTweenHelper.PlayTweenGroup(playTween, rewardCollectTweenGroup, AnimationOrTween.Direction.Forward);

            // Tiles leave one at a time: 5 items at 0.2 s spread over 1 s.
            yield return new WaitForSeconds(collectItemTime);
        }

        playTween.tweenTarget = this.gameObject;
    }

    private IEnumerator ShowDupeLogoDrama(int dupeRewardAmount)
    {
        // Fixed one-second pauses frame the stamp and the reward reveal.
        yield return new WaitForSeconds(1);

        yield return StartCoroutine(dupeLogoEntry.StampDupeLogo());

        yield return new WaitForSeconds(1);

        yield return StartCoroutine(dupeLogoEntry.RevealDupeAmountRewarded(dupeRewardAmount));    
    }

    private void CreateType(RewardTier tier, int count)
    {
        GameObject prefab = null;

        switch (tier)
        {
            // None and any other tier use the bronze prefab.
            case RewardTier.Bronze:
            default:
                prefab = bronzePrefab;
                break;
            case RewardTier.Silver:
                prefab = silverPrefab;
                break;
            case RewardTier.Gold:
                prefab = goldPrefab;
                break;
        }

        GameObject awardType = NGUITools.AddChild(this.gameObject, prefab);
        PackRevealType type = awardType.GetComponent<PackRevealType>();
        type.Init(count);
    }

    private void CreateCards(ItemContainerResult itemContainer, RewardTier tier)
    {
        int resultsCardIndex = 0;
        int resultsPlayerIndex = 0;
        int resultsDupeLogoIndex = 0;

        // Each locator gets one tile, and displayItems is read by allRewards.Count, so it needs at
        // least as many items as there are locators. Separate counters walk the typed lists: for
        // [Card, Player, Card] the tiles read trainingCards[0], players[0] and trainingCards[1].
        foreach(GameObject locator in itemLocators)
        {
            GameObject reward = NGUITools.AddChild(locator, revealEntryPrefab);
            PackOpeningRevealEntry entry = reward.GetComponent<PackOpeningRevealEntry>();

            ItemResult itemResult = itemContainer.displayItems[allRewards.Count];

            if (itemResult.itemType == ItemType.TrainingCard)
            {
                TrainingCardResult cardResult = itemContainer.trainingCards[resultsCardIndex];
                entry.Init(cardResult, tier);

                resultsCardIndex++;
            }
            else if (itemResult.itemType == ItemType.Player)
            {
                PlayerResult playerResult = itemContainer.players[resultsPlayerIndex];

                entry.Init(playerResult, tier);

                resultsPlayerIndex++;
            }
            else if (itemResult.itemType == ItemType.TeamLogo)
            {
                TeamLogoResult logoResult = itemContainer.teamLogos[resultsDupeLogoIndex];
                entry.Init(logoResult, tier);

                resultsDupeLogoIndex++;

                // When the container has dupe coins, the last logo tile processed becomes the one
                // that gets the stamp sequence.
                if (itemContainer.dupeLogoCoins != null)
                {
                    dupeLogoEntry = entry;
                }
            }
            else
            {
                entry.Init(itemResult, tier);
            }

            allRewards.Add(entry);
        }
    }

    private void SetHeader(RewardTier tier, int count)
    {        
        //threshold for packs considered premium
        bool isPremium = count > 5;

        //set pack name
        string pkFmt = "{0}{1}PACK";       
        // The tier name brings its own trailing space, and None adds nothing. Gold with 8 items
        // gives "GOLD  PREMIUM PACK", with two spaces. Gold with 3 gives "GOLD PACK", and None
        // with 3 gives "PACK".
        string rewardTierName = tier == RewardTier.None ? string.Empty : tier.ToString().ToUpper() + " ";
        string isPremiumStr = isPremium ? " PREMIUM " : string.Empty;
        header.text = string.Format(pkFmt, rewardTierName, isPremiumStr);
    }
}
