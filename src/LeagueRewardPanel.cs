/*
 * Shows a league position reward reveal with two reward slots, a left and a right locator. Create
 * stores the reward result and league member. RevealRewards sets the period label, places a
 * received player first, then other items, then merged training cards, and each placement raises a
 * shared counter that picks the next locator. When more than one reward was placed, the right slot
 * and its background are enabled and the layout is repositioned before the reveal tweens run.
 * After the collect button is clicked, SelectionMade hides the button and plays the fade.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.League;
using Baseball.DAO.Results;
using UnityEngine;

public class LeagueRewardPanel : BasePanel
{
    /// <summary>
    /// Number of reward slots. The first placed reward goes left and every later one goes right,
    /// with a warning once this count is reached.
    /// </summary>
    private const int rewardPlacementCap = 2;

    [Header("Prefabs")]
    public GameObject leagueCollectRewardEntry;

    [Header("Buttons")]
    public UIButton collectButton;

    [Header("Labels")]
    public UILabel dayHourLabel;

    [Header("Game Objects")]
    public GameObject rewardLocatorLeft;
    public GameObject rewardLocatorRight;
    public GameObject rewardRightBackground;

    [Header("Tables")]
    public UITable rewardBackgroundTable;

    [Header("Grids")]
    public UIGrid rewardsGrid;

    [Header("Tween")]
    public UIPlayTween playTween;

    /// <summary>
    /// Set only when a player reward is placed; the reveal animation reads it under the same
    /// ReceivedPlayer check.
    /// </summary>
    private LeagueCollectRewardEntry playerRewardEntry;
    private CollectLeaguePositionRewardsResult leagueRewards;
    private LeagueGroupMember leagueMember;
    /// <summary>
    /// Counts placed rewards of all three kinds; it selects the locator and decides whether the
    /// right slot is shown.
    /// </summary>
    private int totalRewardsPlaced;
    /// <summary>
    /// Tween groups for the reveal, the collect button and the screen fade; as public fields, their
    /// inspector values replace these defaults.
    /// </summary>
    public int rewardsRevealTweenGroup = 27;
    public int showCollectButtonTweenGroup = 28;
    public int screenFadeTweenGroup = 29;

    public static LeagueRewardPanel Create(CollectLeaguePositionRewardsResult leagueRewards, LeagueGroupMember leagueMember)
    {
        LeagueRewardPanel panel = PanelHelper.Create<LeagueRewardPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        panel.leagueRewards = leagueRewards;
        panel.leagueMember = leagueMember;
        return panel;
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener clickListener = new ClickListener();
        clickListener.Attach(collectButton);
        return clickListener;
    }

    /// <summary>
    /// Placement must finish before the layout check, because WasExtraRewardPlaced reads the
    /// counter that placement raises. The coroutine completes only after the whole reveal
    /// animation.
    /// </summary>
    public IEnumerator RevealRewards()
    {
        SetLeagueTimeFrame();
        PlaceRewards(leagueRewards);

        if (WasExtraRewardPlaced)
        {
            EnableBonusRewardParent();
            RepositionRewardsLayout();
        }

        yield return StartCoroutine(PlayRevealRewardsAnimation());
    }

    private void SetLeagueTimeFrame()
    {
        dayHourLabel.text = LeagueLogic.LeaguePeriodString(leagueMember);
    }

    /// <summary>
    /// The order decides the slots: a player, when present, always takes the left slot.
    /// </summary>
    private void PlaceRewards(CollectLeaguePositionRewardsResult leagueRewards)
    {
        PlacePlayerReward(leagueRewards);
        PlaceItemRewards(leagueRewards);
        PlaceTrainingCardRewards(leagueRewards);
    }

    private void PlacePlayerReward(CollectLeaguePositionRewardsResult leagueRewards)
    {
        if (ReceivedPlayer != null)
        {
            PlacePlayerReward(ReceivedPlayer, CurrentRewardLocator);
        }
    }

    private void PlacePlayerReward(PlayerResult playerToShow, GameObject rewardLocator)
    {
        var leagueCollectRewardEntry = CreateLeagueCollectRewardEntry(rewardLocator);
        playerRewardEntry = leagueCollectRewardEntry;
        leagueCollectRewardEntry.Init(playerToShow);

        totalRewardsPlaced++;
    }

    private LeagueCollectRewardEntry CreateLeagueCollectRewardEntry(GameObject parent)
    {
        var entryObj = NGUITools.AddChild(parent, leagueCollectRewardEntry);
        var entry = entryObj.GetComponent<LeagueCollectRewardEntry>();
        return entry;
    }

    private void PlaceItemRewards(CollectLeaguePositionRewardsResult leagueRewards)
    {
        // Players and training cards are left to their own placement steps, so each reward is
        // placed by one step only.
        foreach (ItemResult displayItem in leagueRewards.itemContainer.displayItems)
        {
            if (displayItem.itemType != ItemType.Player && displayItem.itemType != ItemType.TrainingCard)
            {
                PlaceItemReward(displayItem, CurrentRewardLocator);
            }
        }
    }

    private void PlaceItemReward(ItemResult itemToShow, GameObject rewardLocator)
    {
        var leagueCollectRewardEntry = CreateLeagueCollectRewardEntry(rewardLocator);
        leagueCollectRewardEntry.Init(itemToShow);

        totalRewardsPlaced++;
    }

    private void PlaceTrainingCardRewards(CollectLeaguePositionRewardsResult leagueRewards)
    {
        // Without a training card list nothing is placed and the display names are not read.
        if(leagueRewards.itemContainer.trainingCards == null)
        {
            return;
        }

        // Displayed training cards on the league reward panel need to be merged and labelled with their correct training card names.
        var receivedTrainingCardAmounts = GetReceivedTrainingCardAmounts(leagueRewards.itemContainer.trainingCards);
        var trainingCardDisplayNames = GetTrainingCardDisplayNames(leagueRewards.itemContainer.displayItems);

        // The i-th group, in the dictionary's enumeration order, takes the i-th training card
        // display name, so displayItems needs at least as many TrainingCard entries as there are
        // groups, or the index throws.
        int trainingCardDisplayNameIndex = 0;
        foreach(var trainingCard in receivedTrainingCardAmounts)
        {
            TrainingCardResult trainingCardResult = trainingCard.Key;

            int quantity = trainingCard.Value;
            string displayName = trainingCardDisplayNames[trainingCardDisplayNameIndex];

            PlaceTrainingCardReward(trainingCardResult, displayName, quantity, CurrentRewardLocator);

            trainingCardDisplayNameIndex++;
        }
    }

    /// <summary>
    /// Merges the cards into groups of matching type, each with a count. The cap test uses the
    /// rewards placed before this call, since the counter rises only later when rows are created.
    /// Example: with a player and one item already placed (2), the first card hits the cap, the
    /// loop stops and the result is empty.
    /// </summary>
    private Dictionary<TrainingCardResult, int> GetReceivedTrainingCardAmounts(List<TrainingCardResult> trainingCards)
    {
        Dictionary<TrainingCardResult, int> gottenTrainingCards = new Dictionary<TrainingCardResult, int>();

        foreach (TrainingCardResult trainingCard in trainingCards)
        {
            if (!IsContainedTrainingCardRewardType(gottenTrainingCards.Keys, trainingCard))
            {
                if(totalRewardsPlaced < rewardPlacementCap)
                {
                    gottenTrainingCards.Add(trainingCard, 1);
                }
                else
                {
                    Debug.LogWarning("not enough reward containers are available. max rewards to place is " + rewardPlacementCap);
                    break; // received rewards is full.
                }
            }
            else
            {
                // The keys are copied to a list because the loop writes to the dictionary while
                // visiting them.
                List<TrainingCardResult> gottenCards = gottenTrainingCards.Keys.ToList();
                foreach (TrainingCardResult gottenCard in gottenCards)
                {
                    if (IsMatchingTrainingCardRewardType(gottenCard, trainingCard))
                    {
                        // Every key that matches is incremented.
                        gottenTrainingCards[gottenCard]++;
                    }
                }
            }
        }

        return gottenTrainingCards;
    }

    private List<string> GetTrainingCardDisplayNames(List<ItemResult> displayItems)
    {
        List<string> trainingCardDisplayNames = new List<string>();

        foreach (ItemResult item in displayItems)
        {
            if (item.itemType == ItemType.TrainingCard)
            {
                trainingCardDisplayNames.Add(item.displayName);
            }
        }

        return trainingCardDisplayNames;
    }

    private void PlaceTrainingCardReward(TrainingCardResult cardToShow, string displayName, int quantity, GameObject rewardLocator)
    {
        var leagueCollectRewardEntry = CreateLeagueCollectRewardEntry(rewardLocator);
        leagueCollectRewardEntry.Init(cardToShow, displayName, quantity);

        totalRewardsPlaced++;
    }

    private bool IsContainedTrainingCardRewardType(IEnumerable<TrainingCardResult> existingTrainingCards, TrainingCardResult trainingCardToTest)
    {
        foreach (TrainingCardResult existingTrainingCard in existingTrainingCards)
        {
            if (IsMatchingTrainingCardRewardType(existingTrainingCard, trainingCardToTest))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Cards match only when both are multi-attribute and share attribute and tier; then equal
    /// values, or the same player role and tier, count as a match. A card that is not
    /// multi-attribute never matches, so each such card forms its own group.
    /// </summary>
    private bool IsMatchingTrainingCardRewardType(TrainingCardResult trainingCardA, TrainingCardResult trainingCardB)
    {
        if(trainingCardA.IsMultiAttribute && trainingCardB.IsMultiAttribute)
        {
            if(IsMatchingTrainingCardAttribute(trainingCardA, trainingCardB))
            {
                if(trainingCardA.value == trainingCardB.value)
                {
                    return true;
                }
                else if(TrainingLogic.GetPlayerRoleFromTrainingCardAttribute(trainingCardA.attribute) == TrainingLogic.GetPlayerRoleFromTrainingCardAttribute(trainingCardB.attribute)
                       && trainingCardA.tier == trainingCardB.tier)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private bool IsMatchingTrainingCardAttribute(TrainingCardResult trainingCardA, TrainingCardResult trainingCardB)
    {
        return trainingCardA.attribute == trainingCardB.attribute && trainingCardA.tier == trainingCardB.tier;
    }

    private void EnableBonusRewardParent()
    {
        rewardLocatorRight.SetActive(true);
        rewardRightBackground.SetActive(true);
    }

    /// <summary>
    /// Runs after the right slot is enabled, so the table and grid lay out with it included.
    /// </summary>
    private void RepositionRewardsLayout()
    {
        rewardBackgroundTable.Reposition();
        rewardsGrid.Reposition();
    }

    // reveals the placed rewards, cycles the player reward, then shows the collect button
    private IEnumerator PlayRevealRewardsAnimation()
    {
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, rewardsRevealTweenGroup, AnimationOrTween.Direction.Forward));

        if (ReceivedPlayer != null)
        {
            // Player labels are filled only after the reveal tween and before the cycling
            // sequence.
            playerRewardEntry.SetPlayerInfoLabels();

            yield return StartCoroutine(ShowPlayerRewardCyclingDrama(playerRewardEntry.playerEntry, ReceivedPlayer));
        }

        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showCollectButtonTweenGroup, AnimationOrTween.Direction.Forward));
    }

    private IEnumerator PlayTweenAndWaitForFinish(int tweenGroup, AnimationOrTween.Direction direction)
    {
        bool isTweening = true;
        playTween.tweenGroup = tweenGroup;
        EventDelegate.Add(playTween.onFinished, () => { isTweening = false; }, true);
        playTween.Play(direction == AnimationOrTween.Direction.Forward);

        while (isTweening)
        {
            yield return null;
        }
    }

    private IEnumerator ShowPlayerRewardCyclingDrama(PackOpeningRevealEntry playerRevealEntry, PlayerResult playerToShow)
    {
        yield return StartCoroutine(playerRevealEntry.ShowPlayerCyclingDrama());
    }

    /// <summary>
    /// Disables the button first so it cannot be pressed again while its tween reverses; the fade
    /// starts only after that reverse finishes.
    /// </summary>
    public IEnumerator SelectionMade()
    {
        collectButton.isEnabled = false;

        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showCollectButtonTweenGroup, AnimationOrTween.Direction.Reverse));
        
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, screenFadeTweenGroup, AnimationOrTween.Direction.Forward));
    }

    private PlayerResult ReceivedPlayer
    {
        get
        {
            // Takes the first player when a list exists; First() throws on an empty list, so a
            // list that is present needs at least one player.
            return leagueRewards.itemContainer.players != null ? leagueRewards.itemContainer.players.First() : null;
        }
    }

    private bool WasExtraRewardPlaced
    {
        get
        {
            // True once two or more rewards were placed, which means the right locator holds
            // something.
            return totalRewardsPlaced > 1;
        }
    }

    private GameObject CurrentRewardLocator
    {
        get
        {
            // Past the cap only a warning is logged; the right locator is still returned, so any
            // further rewards share it.
            if(totalRewardsPlaced >= rewardPlacementCap)
            {
                Debug.LogWarning("no more than " + rewardPlacementCap + " rewards can fit in the LeagueRewardPanel");
            }

            return totalRewardsPlaced == 0 ? rewardLocatorLeft : rewardLocatorRight;
        }
    }
}
