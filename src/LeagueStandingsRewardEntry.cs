/*
 * Fills one row of a league standings rewards list: a finishing position or range of positions, an
 * optional reward player card and one entry per reward item. Init does everything in order. It
 * writes the position labels, builds or hides the card, toggles the star, spawns item entries
 * under rewardParent and finally lays them out again. Each label group is checked for assignment
 * before it is written, so a prefab without lower-bound labels can still show a single position.
 */
using System.Collections.Generic;
using UnityEngine;
using TORRIFEN.Extensions;

public class LeagueStandingsRewardEntry : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject rewardEntryPrefab;
    public GameObject playerCardPrefab;

    [Header("Game Objects")]
    public GameObject playerCardParent;
    public GameObject playerCardTextureStar;
    public GameObject rewardParent;

    [Header("Tooltips")]
    public Tooltip playerTooltip;

    [Header("Grids")]
    public UIGrid rewardGrid;

    [Header("Tables")]
    public UITable labelTable;
    public UITable rewardTable;

    [Header("Labels")]
    public UILabel highestLeaguePositionNumberLabel;
    public UILabel highestLeaguePositionOrdinalLabel;
    public UILabel positionSeparatorDashLabel;
    public UILabel lowestLeaguePositionNumberLabel;
    public UILabel lowestLeaguePositionNumberOrdinalLabel;

    /// <summary>
    /// startValue and endValue are the best and worst positions the reward covers, and equal values
    /// mean a single position. The layout is repositioned last so the grid or table accounts for
    /// every item entry just added.
    /// </summary>
    public void Init(Baseball.DAO.League.LeagueGroupReward reward, int startValue, int endValue)
    {
        SetLabels(startValue, endValue);

        if (reward.player != null)
        {
            CreatePlayerCard(reward.player, playerCardParent, playerTooltip);
        }
        else
        {
            playerCardParent.SetActive(false);
        }

        // The star shows only for an exclusive first place: startValue 1 and endValue 1 turn it
        // on, while a range of 1 to 3, or a single 2, turns it off.
        playerCardTextureStar.SetActive(IsFirstPlaceWinner(startValue,endValue));

        CreateRewards(reward.items);

        RepositionRewardLayout();
    }

    /// <summary>
    /// When either upper-bound label is unassigned nothing is written, not even the lower bound.
    /// Otherwise, for startValue 4 and endValue 10, both label pairs get the number and the
    /// upper-cased Ordinal text. For 5 and 5 the dash and lower pair are hidden so the row reads as
    /// one position.
    /// </summary>
    void SetLabels(int startValue, int endValue)
    {
        if (RewardUpperBoundLablesNotNul())
        {
            highestLeaguePositionNumberLabel.text = startValue.ToString();
            highestLeaguePositionOrdinalLabel.text = startValue.Ordinal(false).ToUpper();

            if (startValue == endValue)
            {
                DisableLabelsForRewardLowerBound();
            }
            else if (RewardLowerBoundLabelsNotNull())
            {
                lowestLeaguePositionNumberLabel.text = endValue.ToString();
                lowestLeaguePositionNumberOrdinalLabel.text = endValue.Ordinal(false).ToUpper();
            }
            else
            {
                // Reached only when start and end differ but the dash or a lower-bound label is
                // unassigned, so the range cannot be shown in full and a warning is logged.
                DisableLabelsForRewardLowerBound();
                Debug.LogWarning("trying to set league standings reward lower bound, but a label is null");
            }
        }
    }

    /// <summary>
    /// Hides the dash and the lower-bound pair, then repositions labelTable so the remaining labels
    /// close the gap. It does nothing unless all three of those labels are assigned.
    /// </summary>
    void DisableLabelsForRewardLowerBound()
    {
        if (RewardLowerBoundLabelsNotNull())
        {
            positionSeparatorDashLabel.gameObject.SetActive(false);
            lowestLeaguePositionNumberLabel.gameObject.SetActive(false);
            lowestLeaguePositionNumberOrdinalLabel.gameObject.SetActive(false);
            labelTable.Reposition();
        }
    }

    bool RewardUpperBoundLablesNotNul()
    {
        return highestLeaguePositionNumberLabel != null && highestLeaguePositionOrdinalLabel != null;
    }

    bool RewardLowerBoundLabelsNotNull()
    {
        return lowestLeaguePositionNumberLabel != null &&
               lowestLeaguePositionNumberOrdinalLabel != null &&
               positionSeparatorDashLabel != null;
    }

    bool IsFirstPlaceWinner(int startValue, int endValue)
    {
        return startValue == endValue && endValue == 1;
    }

    /// <summary>
    /// Adds one ItemEntry child under rewardParent per item, in list order. An empty list adds no
    /// children, and the list must not be null since foreach would throw.
    /// </summary>
    void CreateRewards(List<Baseball.DAO.Results.ItemResult> rewardItems)
    {
        foreach (var rewardItem in rewardItems)
        {
            var rewardEntry       = NGUITools.AddChild(rewardParent, rewardEntryPrefab);
            var rewardEntryScript = rewardEntry.GetComponent<ItemEntry>();

            // Clubhouse currency items go through RewardLogic with the item asset URL at small
            // size, and every other type uses the entry's own Init. Both paths then get the same
            // tooltip and value label scaling.
            if ( ClubhouseCurrencyLogic.IsClubhouseCurrencyItemType( rewardItem.itemType ) )
            {
                RewardLogic.InitRewardUsingItemAssetUrl( rewardEntryScript, rewardItem, true, ItemSize.Small, ItemEntry.TooltipLocation.Top, true );
            }
            else
            {
                rewardEntryScript.Init( rewardItem, ItemEntry.TooltipLocation.Top );
            }

            rewardEntryScript.SetTooltipGlobalScaleToReadableSize();
            rewardEntryScript.SetValueLabelGlobalScaleToReadableSize();
        }
    }

    /// <summary>
    /// Builds a display-only PlayerResult: a random player with a random appearance is created,
    /// then the reward's template is passed to UpdateFromLightPlayer. The tooltip text comes from
    /// that same built player, so the card and the tooltip describe the same player.
    /// </summary>
    void CreatePlayerCard(Baseball.DAO.Results.LightPlayerTemplate player, GameObject playerCardParent, Tooltip tooltip)
    {
        var tempPlayer = Baseball.DAO.Results.PlayerResult.CreateRandom();
        tempPlayer.GenerateRandomAppearance();
        tempPlayer.UpdateFromLightPlayer(player);
        // Cleared after UpdateFromLightPlayer, so any names it set are blanked and the card shows
        // no player name.
        tempPlayer.firstName = tempPlayer.lastName = string.Empty;

        playerCardParent.SetActive(true);

        tooltip.SetText(PlayerLogic.TooltipText(tempPlayer));
        tooltip.SetGlobalScaleToReadableSize();

        var playerCard       = NGUITools.AddChild(playerCardParent, playerCardPrefab);
        var playerCardScript = playerCard.GetComponent<PlayerCardHolder>();

        playerCardScript.Init(tempPlayer, PlayerCardHolder.Scale.Default, PlayerCardHolder.SelectionType.None);
        playerCardScript.ApplyLeagueChanges(true);
    }

    /// <summary>
    /// The grid takes priority. The table is repositioned only when no grid is assigned, and with
    /// neither assigned nothing is repositioned.
    /// </summary>
    void RepositionRewardLayout()
    {
        if (rewardGrid != null)
        {
            rewardGrid.Reposition();
        }
        else if (rewardTable != null)
        {
            rewardTable.Reposition();
        }
    }
}
