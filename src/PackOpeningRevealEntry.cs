/*
 * Builds one reward tile inside an opened pack. Each Init overload shows the hidden tile for the
 * tier, creates RewardRevealEntry children under rewardOffset and turns on a background that
 * matches the reward kind. The player overload builds a sequence of a blank entry, random fake
 * players and the real player last, which ShowPlayerCyclingDrama flashes one at a time before it
 * settles on the real one. For a duplicate team logo, StampDupeLogo must run before
 * RevealDupeAmountRewarded, which destroys the stamp the first one made. The one UIPlayTween is
 * given a group and a target just before each play.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;
using System.Collections.Generic;

public class PackOpeningRevealEntry : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject rewardPrefab;
    public GameObject rewardOffset;
    public GameObject stampPrefab;
    public GameObject creditFlairPrefab;

    public UILabel itemDescriptionLabel;
    public TweenTransform collectTransformTween;
    public GameObject fireworksSmall;
    public GameObject fireworksMedium;
    public GameObject fireworksLarge;

    [Header("Hidden Tiles")]
    public GameObject bronzeHiddenTile;
    public GameObject silverHiddenTile;
    public GameObject goldHiddenTile;

    [Header("Backgrounds")]
    public GameObject cardBronzeBG;
    public GameObject cardSilverBG;
    public GameObject cardGoldBG;
    public GameObject pitcherTokenBG;
    public GameObject batterTokenBG;
    public GameObject playerBG;
    public GameObject logoBG;

    [Header("Player Reveal")]
    public int numPlayersToCycle = 6;
    public float playerCycleDelay = 0.5f;
    public float lastPlayerRevealDelay = 0.75f;
    /// <summary>
    /// For each fake player, this is the chance that it copies a random MLB player template instead
    /// of getting a random appearance.
    /// </summary>
    public float mlbPlayerChance = 0.25f;
    /// <summary>
    /// For each fake player, this is the chance that its rank is raised one step above the tier's
    /// base rank.
    /// </summary>
    public float plusOneRankPlayerChance = 0.25f;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int flairTweenGroup = 54;
    public int showFakePlayerTweenGroup = 59;
    public int showRealPlayerTweenGroup = 60;

    public bool IsPlayerCard = false;

    [Header("LocatorsForPrefabs")]
    public GameObject stampAndDupeLocator;

    /// <summary>
    /// Only the player overload of Init fills this list, and ShowPlayerCyclingDrama reads it.
    /// </summary>
    List<RewardRevealEntry> playersToCycle;

    RewardTier rewardTier;
    RewardRevealEntry logoEntry;
    GameObject stampForDupeLogo;

    public void Init(ItemResult itemResult, RewardTier tier)
    {
        InitTier(tier);

        RewardRevealEntry reward = CreateRewardEntry();
        reward.Init(itemResult);

        // adjust BG
        switch (itemResult.itemType)
        {
            // Batting items get the batter token background and pitching items get the pitcher
            // one. Any other item type gets no extra background.
            case ItemType.PlayerBattingBoost:
            case ItemType.TeamBattingBoost:
            case ItemType.BatterIntervention:
                batterTokenBG.SetActive(true);
                break;
            case ItemType.TeamPitchingBoost:
            case ItemType.PlayerSubstitution:
            case ItemType.PitcherEnergy:
                pitcherTokenBG.SetActive(true);
                break;
        }

        itemDescriptionLabel.gameObject.SetActive(true);
        itemDescriptionLabel.text = itemResult.displayName.ToUpper();
    }

    public void Init(PlayerResult playerResult, RewardTier tier)
    {
        // PackRevealContainer reads this flag to run the centered cycling sequence for this tile.
        IsPlayerCard = true;

        InitTier(tier);
        playersToCycle = new List<RewardRevealEntry>();

        RewardRevealEntry blankEntry = CreateRewardEntry();
        // The blank entry is the only one left active, so the tile shows a blank placeholder until
        // cycling begins.
        blankEntry.Init(null, true);
        playersToCycle.Add(blankEntry);

        // This creates numPlayersToCycle - 1 fakes, for example 5 when the value is 6. Each one is
        // hidden until its turn comes.
        for (int i = 0; i < numPlayersToCycle - 1; i++)
        {
            RewardRevealEntry reward = CreateRewardEntry();
            reward.Init(GenerateFakePlayer(), false);
            reward.gameObject.SetActive(false);
            playersToCycle.Add(reward);
        }

        RewardRevealEntry revealSlot = CreateRewardEntry();
        revealSlot.Init(playerResult, false);
        revealSlot.gameObject.SetActive(false);
        playersToCycle.Add(revealSlot);

        playerBG.SetActive(true);
        itemDescriptionLabel.gameObject.SetActive(true);
    }

    public void Init(TrainingCardResult cardResult, RewardTier tier)
    {
        InitTier(tier);

        RewardRevealEntry reward = CreateRewardEntry();
        reward.Init(cardResult);

        // A tier that is not Bronze or Silver, None included, falls back to the gold card
        // background.
        switch (tier)
        {
            case RewardTier.Bronze:
                cardBronzeBG.SetActive(true);
                break;
            case RewardTier.Silver:
                cardSilverBG.SetActive(true);
                break;
            case RewardTier.Gold:
                cardGoldBG.SetActive(true);
                break;
            default:
                cardGoldBG.SetActive(true);
                break;
        }
    }

    public void Init(TeamLogoResult logoResult, RewardTier tier)
    {
        InitTier(tier);

        // The logo entry is kept so RevealDupeAmountRewarded can hide its texture later.
        logoEntry = CreateRewardEntry();
        logoEntry.Init(logoResult);

        logoBG.SetActive(true);

        itemDescriptionLabel.gameObject.SetActive(true);
        itemDescriptionLabel.text = "TEAM LOGO";
    }

    public IEnumerator ShowPlayerCyclingDrama()
    {
        itemDescriptionLabel.text = "PLAYER";

        // Count - 1 leaves out the real player. With 7 entries, six are each shown for
        // playerCycleDelay, which gives 3 s at 0.5 s each.
        for (int i = 0; i < playersToCycle.Count - 1; i++)
        {
            RewardRevealEntry entry = playersToCycle[i];
            entry.gameObject.SetActive(true);
            // The tween targets the entry's parent, the rewardOffset object it was added under.
            PlayTween(showFakePlayerTweenGroup, entry.transform.parent.gameObject);

            yield return new WaitForSeconds(playerCycleDelay);

            entry.gameObject.SetActive(false);
        }

        RewardRevealEntry realEntry = playersToCycle[playersToCycle.Count - 1];
        realEntry.gameObject.SetActive(true);

        // The label is built from the real player's rank.
        itemDescriptionLabel.text = EnumHelper.GetRankString(realEntry.player.rank) + " PLAYER";
        PlayTween(showRealPlayerTweenGroup, realEntry.transform.parent.gameObject);

        fireworksMedium.SetActive(true);

        // This holds the final reveal before the caller's coroutine goes on.
        yield return new WaitForSeconds(lastPlayerRevealDelay);
    }

    public IEnumerator StampDupeLogo()
    {
        GameObject stamp = NGUITools.AddChild(stampAndDupeLocator, stampPrefab);
        // The stamp is kept so the dupe reward step can destroy it.
        stampForDupeLogo = stamp;
        RubberStampEntry stampEntry = stamp.GetComponent<RubberStampEntry>();

        yield return StartCoroutine(stampEntry.PlayStampAnimation());
    }

    public IEnumerator RevealDupeAmountRewarded(int rewardAmount)
    {
        GameObject flair = NGUITools.AddChild(stampAndDupeLocator, creditFlairPrefab);
        CreditAwardFlair flairEntry = flair.GetComponent<CreditAwardFlair>();
        flairEntry.Init(rewardAmount);

        // Only a logo tile has logoEntry set. Hiding its texture lets the credit flair take its
        // place.
        if (logoEntry != null)
        {
            logoEntry.logoTexture.gameObject.SetActive(false);
        }

        Destroy(stampForDupeLogo);

        // The coroutine waits until the flair tween group finishes forward, not for a fixed time.
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, flairTweenGroup, AnimationOrTween.Direction.Forward));
    }

    private void InitTier(RewardTier tier)
    {
        rewardTier = tier;

        // Gold and None both fall to the default gold tile.
        switch (tier)
        {
            case RewardTier.Bronze:
                bronzeHiddenTile.SetActive(true);
                break;
            case RewardTier.Silver:
                silverHiddenTile.SetActive(true);
                break;
            default:
                goldHiddenTile.SetActive(true);
                break;
        }
    }

    private RewardRevealEntry CreateRewardEntry()
    {
        // Each call adds a new child under rewardOffset, so the player overload stacks several
        // entries in the same spot.
        GameObject reward = NGUITools.AddChild(rewardOffset, rewardPrefab);
        return reward.GetComponent<RewardRevealEntry>();
    }

    private PlayerResult GenerateFakePlayer()
    {
        PlayerResult player = PlayerResult.CreateRandom();
        // The base rank comes from the tier through GetRank, and a random rank bump may be added
        // below.
        player.rank = GetRank();

        bool isMLB = Random.value < mlbPlayerChance;
        bool tweakRank = Random.value < plusOneRankPlayerChance;

        if (isMLB)
        {
            int max = ApplicationSession.Instance.mlbPlayers.Count - 1;
            int randomIndex = Random.Range(0, max);

            LightPlayerTemplate randomPlayer = ApplicationSession.Instance.mlbPlayers[randomIndex];
            player.UpdateFromLightPlayer(randomPlayer);
            player.playerType = PlayerType.MLB;
        }
        else
        {
            player.GenerateRandomAppearance();
        }

        // This moves one step up the PlayerRank enum by its integer value.
        if (tweakRank)
            player.rank = (PlayerRank)((int)player.rank + 1);

        return player;
    }

    private PlayerRank GetRank()
    {
        // Bronze maps to Rookie, Silver to A and Gold to AA. Any other tier returns Rookie.
        switch (rewardTier)
        {
            case RewardTier.Bronze:
                return PlayerRank.Rookie;
            case RewardTier.Silver:
                return PlayerRank.A;
            case RewardTier.Gold:
                return PlayerRank.AA;
        }

        return PlayerRank.Rookie;
    }

    private void PlayTween(int tweenGroup, GameObject tweenTarget)
    {
        // Group and target are set together because other calls share and reassign this play
        // tween.
        playTween.tweenGroup = tweenGroup;
        playTween.tweenTarget = tweenTarget;
        playTween.Play(true);
    }

    void OnDestroy()
    {
        ImageLoader.instance.Remove(this);
    }
}
