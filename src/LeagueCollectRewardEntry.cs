/*
 * Displays one collected league reward, which is a player, a training card or an item, with a
 * description and a count beside it. Each Init overload builds its own visual. The card and item
 * overloads set the labels at once, while the player overload only stores the player so that
 * SetPlayerInfoLabels can be called afterwards.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class LeagueCollectRewardEntry : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject trainingCardPrefab;
    public GameObject itemPrefab;

    [Header("Game Objects")]
    public GameObject rewardLocator;

    [Header("Tables")]
    public UITable rewardLabelsTable;

    [Header("Labels")]
    public UILabel itemCountLabel;
    public UILabel itemDescriptionLabel;

    [Header("Player Reward")]
    public PackOpeningRevealEntry playerEntry;

    private PlayerResult playerResult;

    /// <summary>
    /// Must run before SetPlayerInfoLabels, which logs a warning and does nothing while no player
    /// is stored.
    /// </summary>
    public void Init(PlayerResult playerResult)
    {
        playerEntry.Init(playerResult, RewardTier.None);
        this.playerResult = playerResult;
    }

    public void Init(TrainingCardResult trainingCardResult, string displayName, int quantity)
    {
        GameObject gameObject = NGUITools.AddChild(rewardLocator, trainingCardPrefab);

        TrainingCardHolder trainingCardHolder = gameObject.GetComponent<TrainingCardHolder>();

        trainingCardHolder.Init(trainingCardResult);

        SetInfoLabels(displayName, quantity);
    }

    public void Init(ItemResult itemResult)
    {
        GameObject gameObject = NGUITools.AddChild(rewardLocator, itemPrefab);

        ItemEntry itemEntry = gameObject.GetComponent<ItemEntry>();

        // could be a consumable or local currency item type
        if (ClubhouseCurrencyLogic.IsClubhouseCurrencyItemType(itemResult.itemType))
        {
            RewardLogic.InitRewardUsingItemAssetUrl(itemEntry, itemResult, false, ItemSize.Large, ItemEntry.TooltipLocation.Top, false);
        }
        else
        {
            itemEntry.InitWithoutTooltip(itemResult);
        }

        // The item's own value label is hidden, and the quantity appears in itemCountLabel
        // instead.
        itemEntry.valueLabel.gameObject.SetActive(false);

        SetInfoLabels(itemResult.displayName, itemResult.quantity);
    }

    public void SetPlayerInfoLabels()
    {
        if (playerResult == null)
        {
            Debug.LogWarning("cannot set player info labels because playerResult is null");
            return;
        }

        // MLB players get a different description key from all other players.
        string playerTypeDescription = playerResult.IsMLBPlayer ? StringTable.GetExpandedString("leagues.reward.mlb") : StringTable.GetExpandedString("leagues.reward.default");

        SetInfoLabels(playerTypeDescription);
    }

    /// <summary>
    /// A quantity of 1 hides the count label; any other quantity shows it, as x3 for 3. The table
    /// is repositioned because the label sizes have changed.
    /// </summary>
    private void SetInfoLabels(string itemDescription, int itemQuantity = 1)
    {
        itemDescriptionLabel.text = itemDescription;

        if (itemQuantity != 1)
        {
            itemCountLabel.text = "x" + itemQuantity.ToString();
        }
        else
        {
            itemCountLabel.gameObject.SetActive(false);
        }

        rewardLabelsTable.Reposition();
    }
}
