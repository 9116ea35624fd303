/*
 * Shows one reward tier of a leaderboard event: the tier's items in a grid, plus either the local
 * player's position and stat or the tier's position range for other rows. Init records the
 * statistic, picks the local or other layout, adds one item entry per reward and repositions the
 * grid. SetNextPositionGoalInfo is a separate call that reveals the next-tier panel, which Init
 * hides.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class LeaderboardRewardEntry : MonoBehaviour 
{
    public GameObject rewardPrefab;
    public GameObject noRewardObject;
    
    [Header("Next Tier")]
    public GameObject nextStage;
    public UILabel hits;
    public UILabel statsTitle;
    public UILabel statsSubtitle;
    
    [Header("Local Player Tier")]
    public GameObject localPlayerTier;
    public GameObject localPlayer1to3;
    public GameObject localPlayer4plus;
    public UILabel localPlayerPosition;
    public UILabel localPlayerPosition4plus;
    public UILabel localPlayerTierRange;
    public UILabel localPlayerStat;
    public UILabel localPlayerStatValue;
    
    [Header("Other Player Tier")]
    public GameObject otherPlayerTier;
    public UILabel otherPlayerPositionTitle;
    public UILabel otherPlayerPosition;

    [Header("Shared")]
    public UIGrid rewardGrid;

    /// <summary>
    /// Set by Init and read by StatString and NextStatString, so those labels depend on Init
    /// running first.
    /// </summary>
    private LeaderboardStatistic Stat;

    /// <summary>
    /// The no-reward marker is shown for a null tier or a tier with no items. When addCollider is
    /// true, a widget collider is added to this object.
    /// </summary>
    public void Init(LeaderboardEventRewardDefResult def, bool isLocalUser, int userHits, int userPosition, LeaderboardStatistic statistic, bool addCollider=false)
    {
        Stat = statistic;
        
        if (def == null || def.items.Count <= 0)
        {
            noRewardObject.SetActive(true);
        }

        if (nextStage != null)
        {
            nextStage.SetActive(false);
        }

        if (isLocalUser)
        {
            InitLocalPlayer(def, userPosition, userHits);
        }
        else
        {
            InitOtherPlayer(def, userPosition);
        }

        if (def != null)
        {
            foreach (ItemResult item in def.items)
            {
                CreateRewardEntry(item);
            }
        }
        rewardGrid.Reposition();
        
        if(addCollider)
        {
            NGUITools.AddWidgetCollider(gameObject);
        }
    }

    /// <summary>
    /// The tier range reads like [ 4-10 ] when the bounds differ and as a single number like 1 when
    /// they match; a null tier hides the range label. A position of zero or below is shown as NONE.
    /// Positions up to 3 turn on the 1-to-3 layout and positions of 4 and above turn on the other
    /// one, so a non-positive position falls in the 1-to-3 layout.
    /// </summary>
    public void InitLocalPlayer(LeaderboardEventRewardDefResult def, int position, int statValue)
    {
        // Every UI reference here is null-checked, so a prefab may leave any of them unset.
        if (localPlayerTier != null)
        {
            localPlayerTier.SetActive(true);
        }

        if (localPlayerTierRange != null)
        {
            if (def != null)
            {
                localPlayerTierRange.text = def.upperBound != def.lowerBound ? 
                    string.Format("[ {0}-{1} ]", def.lowerBound, def.upperBound) : def.lowerBound.ToString();
            }
            else
            {
                localPlayerTierRange.gameObject.SetActive(false);
            }
        }

        string positionString = position > 0 ? position.ToString() : "NONE";

        if (localPlayerPosition != null)
        {
            localPlayerPosition.text = positionString;
        }

        if (localPlayerPosition4plus != null)
        {
            localPlayerPosition4plus.text = positionString;
        }

        if (localPlayer1to3 != null)
        {
            localPlayer1to3.SetActive(position <= 3);
        }

        if (localPlayer4plus != null)
        {
            localPlayer4plus.SetActive(position >= 4);
        }

        if (localPlayerStat != null)
        {
            localPlayerStat.text = StatString;
        }

        if (localPlayerStatValue != null)
        {
            localPlayerStatValue.text = statValue.ToString();
        }
    }

    /// <summary>
    /// For other rows the position label shows the tier range as 4-10, or as a single number when
    /// the bounds match. The title switches to the plural text only for a multi-position tier.
    /// </summary>
    public void InitOtherPlayer(LeaderboardEventRewardDefResult def, int position)
    {
        if (otherPlayerTier != null)
        {
            otherPlayerTier.SetActive(true);
        }

        if (otherPlayerPositionTitle != null && def != null && def.lowerBound != def.upperBound)
        {
            otherPlayerPositionTitle.text = "POSITIONS";
        }

        if (otherPlayerPosition != null && def != null)
        {
            otherPlayerPosition.text = def.upperBound != def.lowerBound ? string.Format("{0}-{1}", def.lowerBound, def.upperBound) : def.lowerBound.ToString();
        }
    }

    /// <summary>
    /// nextPositionValue is written as-is into the hits label, and the title text depends on Stat.
    /// </summary>
    public void SetNextPositionGoalInfo(int nextPositionValue)
    {
        if (nextStage != null)
        {
            nextStage.SetActive(true);
        }

        if (hits != null)
        {
            hits.text = nextPositionValue.ToString();
        }

        if (statsTitle != null)
        {
            statsTitle.text = NextStatString;
        }

        if (statsSubtitle != null)
        {
            statsSubtitle.text = StringTable.GetExpandedString("leaderboard.statstitle");
        }
    }

    /// <summary>
    /// The grid is repositioned after each item, as well as once at the end of Init.
    /// </summary>
    private void CreateRewardEntry(ItemResult item)
    {
        ItemEntry reward = CreatePrefab(rewardPrefab);
        
        if(reward == null)
        {
            return;
        }

        reward.Init(item, ItemEntry.TooltipLocation.Top);
        rewardGrid.Reposition();
    }

    private ItemEntry CreatePrefab(GameObject prefab)
    {
        GameObject go = NGUITools.AddChild(rewardGrid.gameObject, prefab);
        return go.GetComponent<ItemEntry>();
    }

    // Helper Properties

    private string StatString
    {
        get { return EnumConverter.LeaderboardStatisticToDisplayName(Stat); }
    }

    /// <summary>
    /// Hits, HomeRuns and Strikeouts have their own title keys, and any other statistic uses the
    /// coins key.
    /// </summary>
    private string NextStatString
    {
        get
        {
            switch (Stat)
            {
                case LeaderboardStatistic.Hits:
                    return StringTable.GetExpandedString("leaderboard.statstitle.hits");

                case LeaderboardStatistic.HomeRuns:
                    return StringTable.GetExpandedString("leaderboard.statstitle.homeruns");

                case LeaderboardStatistic.Strikeouts:
                    return StringTable.GetExpandedString("leaderboard.statstitle.strikeouts");

                default:
                    return StringTable.GetExpandedString("leaderboard.statstitle.coins");
            }
        }
    }
}
