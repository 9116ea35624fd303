/*
 * Fills one leaderboard or league row: a team's logo, position, name and score go into either the
 * local-player or the other-player label set, and reward icons are spawned into a grid. Three Init
 * overloads take a live leaderboard entry, an event finisher or a league group member. The first
 * two share InitLocalPlayer and InitNonLocalPlayer, which read Entry first and Finisher second.
 * Each path that adds rewards then calls TickRewardsGrid, which waits one frame before laying out
 * the grid. The finisher and league paths also show the VFX object and play the
 * hide-dynamic-elements tween group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;
using Baseball.DAO.League;

public class LeaderboardEntry : MonoBehaviour
{
    public GameObject rewardEntryPrefab;
    public GameObject playerCardPrefab;
    public UIGrid rewardGrid;
    public GameObject vfxObject;

    [Header("Local Player")]
    public GameObject localPlayer;
    public GameObject leaderboardElements;
    public TeamLogoTexture localLogo;
    public UILabel localPosition;
    public UILabel localTeamName;
    public UILabel localValue;

    [Header("Other Player")]
    public GameObject otherPlayer;
    public TeamLogoTexture otherLogo;
    public UILabel otherPosition;
    public UILabel otherTeamName;
    public UILabel otherValue;

    [Header("Shared")]
    public UISprite infoIcon;
    public GameObject teamInfoObject;

    [Header("Leagues-Specific")]
    public GameObject leaguesElements;
    public GameObject glowSurroundPromotion;
    public GameObject glowSurroundDemotion;
    public GameObject glowSurroundNoChange;
    public UISprite playerRewardsBgSprite;
    public GameObject playerCardParent;

    // Tweens
    [Header("Tweens")]
    public UIPlayTween playTween;
    
    /// <summary>
    /// Tween group IDs. PlayWeeklyFinishTweenGroup and the finisher and league Init overloads copy
    /// one of these into playTween.tweenGroup before calling Play, so they must match the group
    /// values set on the tweens.
    /// </summary>
    public int weeklyRevealTweenGroup = 41;
    public int weeklyReveal1stTweenGroup = 42;
    public int weeklyRevealPlayerTweenGroup = 43;

    public int hideDynamicElementsTweenGroup = 70;

    /// <summary>
    /// Set by the first Init overload. When filling labels, InitLocalPlayer and InitNonLocalPlayer
    /// prefer it over Finisher.
    /// </summary>
    public LeaderboardEntryResult Entry { get; private set; }
    /// <summary>
    /// Set only by the finisher overload, and read as the second choice when Entry is null.
    /// </summary>
    public LeaderboardFinisherResult Finisher { get; private set; }
    public LeaderboardStatistic Stat { get; private set; }
    /// <summary>
    /// Set only by the league-group overload.
    /// </summary>
    public bool IsLocalPlayer { get; private set; }
    
    /// <summary>
    /// Entry and Stat are assigned before the player setup, because InitLocalPlayer reads Entry and
    /// CreateRewards uses Stat as the reward-table key. With a null entry, a local row falls back
    /// to the active user's team and the reward grid is left alone.
    /// </summary>
    public void Init(LeaderboardEntryResult entry, LeaderboardDataResult lbDataResult, LeaderboardStatistic statistic, bool localPlayer)
    {
        Entry = entry;
        Stat = statistic;

        if (localPlayer)
        {
            InitLocalPlayer();
        }
        else
        {
            InitNonLocalPlayer();
        }

        if (Entry != null)
        {
            CreateRewards(lbDataResult);
            TickRewardsGrid();
        }
    }

    /// <summary>
    /// Finisher rows always rebuild the reward grid from finisherResult.rewards and hide the info
    /// icon. A null rewards list just leaves the grid empty.
    /// </summary>
    public void Init(LeaderboardFinisherResult finisherResult, LeaderboardStatistic statistic, bool localPlayer) 
    {
        Finisher = finisherResult;
        Stat = statistic;
        
        infoIcon.gameObject.SetActive(false);

        if (localPlayer)
        {
            InitLocalPlayer();
        }
        else
        {
            InitNonLocalPlayer();
        }

        // Destroy any items that are already in the grid
        foreach (Transform child in rewardGrid.transform)
        {
            // Destroy is deferred until the end of the frame, so the old children stay under the
            // grid until TickRewardsGrid's one-frame wait has passed.
            GameObject.Destroy(child.gameObject);
        }

        // Create the finisher rewards in the grid
        if (finisherResult.rewards != null)
        {
            foreach (ItemResult item in finisherResult.rewards)
            {
                CreateRewardEntry(item);
            }
        }

        TickRewardsGrid();

        // Play the finisher's vfx and initial mult animations
        vfxObject.SetActive(true);
        playTween.tweenGroup = hideDynamicElementsTweenGroup;
        playTween.Play(true);
    }

    /// <summary>
    /// The row shows either the local or the other label set, chosen by local. The sign of
    /// promotionDelta picks the glow: 2 lights the promotion glow, -1 the demotion glow and 0 the
    /// unchanged one.
    /// </summary>
    public void Init(LeagueGroupMember groupMember, LeagueGroupReward rewards, bool local, int promotionDelta)
    {
        IsLocalPlayer = local;

        localPlayer.SetActive(local);
        otherPlayer.SetActive(!local);

        // we have to do something different for the local player as this scene starts
        // to gear up for the full owner/opponent league revamp
        if (IsLocalPlayer)
        {
            // these elements are only needed to show the player's performance
            // relative to the event leaderboard
            leaderboardElements.SetActive(false);

            // these elements are for showing the group in which the person is in
            leaguesElements.SetActive(true);

            // group member information
            localLogo.sku = groupMember.logoSku;
            localPosition.text = groupMember.position.ToString();
            localTeamName.text = groupMember.name;
            localValue.text = groupMember.points.ToString();

            // decorations to show delta changes
            if (promotionDelta == 0)
                glowSurroundNoChange.SetActive(true);
            else if (promotionDelta > 0)
                glowSurroundPromotion.SetActive(true);
            else
                glowSurroundDemotion.SetActive(true);

            // Without rewards the local row hides its grid entirely. With rewards only the
            // background sprite is turned on here, and the items are added further down.
            if (rewards == null)
            {
                rewardGrid.gameObject.SetActive(false);
            }
            else
            {
                playerRewardsBgSprite.gameObject.SetActive(true);
            }

        }
        else
        {
            otherLogo.sku = groupMember.logoSku;
            otherPosition.text = groupMember.position.ToString();
            otherTeamName.text = groupMember.name;
            otherValue.text = groupMember.points.ToString();
        }

        // if we have mothing to contribute to them, leave it
        if (rewards != null)
        {
            // owner is gifting a player
            if (rewards.player != null)
            {
                CreatePlayerCard(rewards.player, playerCardParent);
            }
            else
            {
                playerCardParent.SetActive(false);
            }
            
            foreach (ItemResult item in rewards.items)
            {
                CreateRewardEntry(item);
            }
            TickRewardsGrid();
        }

        infoIcon.gameObject.SetActive(false);

        // play the animations
        vfxObject.SetActive(true);
        playTween.tweenGroup = hideDynamicElementsTweenGroup;
        playTween.Play(true);
    }

    /// <summary>
    /// Builds a display-only card. A random player supplies a full appearance, then the light
    /// template overwrites the fields it carries and the name is blanked. The card is parented
    /// under the given object and switched to its league look.
    /// </summary>
    private void CreatePlayerCard(LightPlayerTemplate player, GameObject parent)
    {
        playerCardParent.SetActive(true);

        // create a random player first. this random player won't have the 
        // right position, etc., but that's ok because its mainly for appearance
        PlayerResult playerResult = PlayerResult.CreateRandom();
        playerResult.GenerateRandomAppearance();

        // update the random player from the light player so they get the 
        // appearance attributes, position, etc
        playerResult.UpdateFromLightPlayer(player);

        // clear their name so the cards don't look confusing after
        playerResult.firstName = playerResult.lastName = string.Empty;


        // create the stats text under the player card
        GameObject playerCardObject = NGUITools.AddChild(parent, playerCardPrefab);

        PlayerCardHolder playerCardHolder = playerCardObject.GetComponent<PlayerCardHolder>();
        playerCardHolder.Init(playerResult, PlayerCardHolder.Scale.Default, PlayerCardHolder.SelectionType.None);
        playerCardHolder.ApplyLeagueChanges(true);
    }

    /// <summary>
    /// The local player's row plays its own reveal group and, at position 1, also the first-place
    /// group as a second Play. Other rows play exactly one group: the first-place one for position
    /// 1 and the plain reveal otherwise.
    /// </summary>
    public void PlayWeeklyFinishTweenGroup(int position, bool isPlayer)
    {
        if (isPlayer)
        {
            localPlayer.SetActive(true);
            playTween.tweenGroup = weeklyRevealPlayerTweenGroup;
            playTween.Play(true);

            if (position == 1)
            {
                playTween.tweenGroup = weeklyReveal1stTweenGroup;
                playTween.Play(true);
            }
        }
        else
        {
            otherPlayer.SetActive(true);
            
            playTween.tweenGroup = position == 1 ? weeklyReveal1stTweenGroup : weeklyRevealTweenGroup;
            playTween.Play(true);
        }
    }

    /// <summary>
    /// Fills the local label set from Entry, else from Finisher. With neither, it shows the active
    /// user's team with a placeholder position and a value of zero.
    /// </summary>
    private void InitLocalPlayer()
    {
        localPlayer.SetActive(true);
        otherPlayer.SetActive(false);

        if (Entry != null)
        {
            localLogo.sku = Entry.logoSku;
            localPosition.text = Entry.position.ToString();
            localTeamName.text = Entry.name;
            localValue.text = Entry.value.ToString();
        }
        else if (Finisher != null)
        {
            localLogo.sku = Finisher.logoSku;
            localPosition.text = Finisher.position.ToString();
            localTeamName.text = Finisher.name;
            localValue.text = Finisher.value.ToString();
        }
        else
        {
            TeamResult team = ApplicationSession.Instance.activeUser.team;

            localLogo.sku = team.logoSku;
            localPosition.text = "--";
            localTeamName.text = team.name;
            localValue.text = "0";
        }
    }

    /// <summary>
    /// Uses the same lookup as InitLocalPlayer, but with neither source the other-player labels
    /// keep whatever they held.
    /// </summary>
    private void InitNonLocalPlayer()
    {
        otherPlayer.SetActive(true);
        localPlayer.SetActive(false);

        if (Entry != null)
        {
            otherLogo.sku = Entry.logoSku;
            otherPosition.text = Entry.position.ToString();
            otherTeamName.text = Entry.name;
            otherValue.text = Entry.value.ToString();
        }
        else if (Finisher != null)
        {
            otherLogo.sku = Finisher.logoSku;
            otherPosition.text = Finisher.position.ToString();
            otherTeamName.text = Finisher.name;
            otherValue.text = Finisher.value.ToString();
        }
    }

    /// <summary>
    /// Clears the grid, then picks the reward tier for this entry's position from the current
    /// event's definitions for Stat. Bounds are inclusive and only the first matching tier is used:
    /// position 5 with tiers 1-3 and 4-10 takes the 4-10 items. A missing data result or event
    /// leaves the grid empty.
    /// </summary>
    private void CreateRewards(LeaderboardDataResult lbDataResult)
    {
        // Destroy any items that are already in the grid
        foreach (Transform child in rewardGrid.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        if (lbDataResult == null)
        {
            return;
        }

        LeaderboardEventResult currentEvent = lbDataResult.currentEvent;

        if (currentEvent == null)
        {
            return;
        }

        // The reward table is keyed by the statistic's enum name, so each statistic has its own
        // tier list.
        List<LeaderboardEventRewardDefResult> defs = currentEvent.rewardDefs[Stat.ToString()];

        foreach (LeaderboardEventRewardDefResult def in defs)
        {
            if (Entry.position >= def.lowerBound && Entry.position <= def.upperBound)
            {
                foreach(ItemResult item in def.items) 
                {
                    CreateRewardEntry(item);
                }
                break;
            }
        }
    }


    /// <summary>
    /// Clubhouse-currency item types are set up through RewardLogic from the item's asset URL, and
    /// any other type uses the entry's own Init. Both get a top tooltip scaled to a readable size.
    /// </summary>
    private void CreateRewardEntry(ItemResult item)
    {
        ItemEntry reward = CreatePrefab(rewardEntryPrefab);

        if(reward == null)
        {
            return;
        }

        // could be a consumable or local currency item type
        if (ClubhouseCurrencyLogic.IsClubhouseCurrencyItemType(item.itemType))
        {
            RewardLogic.InitRewardUsingItemAssetUrl(reward, item, ItemEntry.TooltipLocation.Top, true);
        }
        else
        {
            reward.Init(item, ItemEntry.TooltipLocation.Top);
        }
        reward.SetTooltipGlobalScaleToReadableSize();
    }

    /// <summary>
    /// TickRewardsGrid skips a grid that was filled while this object was inactive, so enabling the
    /// object lays that grid out.
    /// </summary>
    private void OnEnable() 
    {
        TickRewardsGrid();       
    }
    
    private ItemEntry CreatePrefab(GameObject prefab)
    {
        GameObject go = NGUITools.AddChild(rewardGrid.gameObject, prefab);
        return go.GetComponent<ItemEntry>();
    }
    
    /// <summary>
    /// Coroutines cannot start on an inactive object, hence the activeInHierarchy check. OnEnable
    /// covers the inactive case.
    /// </summary>
    private void TickRewardsGrid()
    {
        if (gameObject.activeInHierarchy == true)
        {
            StartCoroutine(TickRewardsGridRoutine());
        }
    }
    
    /// <summary>
    /// Enables the grid, waits one frame so newly added and destroyed children settle, then
    /// repositions the children.
    /// </summary>
    private IEnumerator TickRewardsGridRoutine()
    {
        rewardGrid.enabled = true;
        
        yield return 1;
        
        rewardGrid.Reposition();
    }
}
