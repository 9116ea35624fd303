/*
 * Stages one item reveal. A Prime method is called first to store the item, choose the display
 * type and, for items and training cards, build the visual and set the labels. Reveal then runs as
 * a coroutine. Items and training cards play the reveal tween group. Players play the same group,
 * then get a card, wait for its cycling animation and only then get their labels. Fade plays the
 * fade group.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class ItemRevealEntry : MonoBehaviour 
{
	public enum DisplayType
	{
		Item,
		TrainingCard,
		Player
	}

	[Header("Prefabs")]
	public GameObject itemEntryPrefab;
	public GameObject playerCardPrefab;
	public GameObject trainingCardPrefab;

	[Header("Locators")]
	public GameObject itemLocator;
	public GameObject playerCardLocator;
	public GameObject trainingCardLocator;

	[Header("Sections")]
	public GameObject playerCardParent;

	[Header("Labels")]
	public UILabel itemCount;
	public UILabel itemDescription;

	[Header("ItemEntry")]
	public ItemEntry itemEntry;

	[Header("Tweens")]
	public UIPlayTween playTween;
	public int revealTweenGroup = 11;
	public int fadeTweenGroup = 12;

	/// <summary>
	/// Defaults to Item. PrimeForDisplayItem does not set it, so it relies on that default.
	/// </summary>
	private DisplayType displayType;
	private PlayerResult player;

	public ItemResult ItemResult { get; private set; }
	public Item Item { get; private set; }

	public void PrimeForDisplayItem(ItemResult item)
	{
		this.ItemResult = item;
		// ItemResult is set only on this path. The other Prime methods leave it unset.
		this.Item = item.ToItem();
		this.CreateItemEntry(item);
	}

	public void PrimeForTrainingCard(Item item, TrainingCardResult trainingCard)
	{
		this.Item = item;
		displayType = DisplayType.TrainingCard;
		this.CreateTrainingCardEntry(trainingCard);
	}

	public void PrimeForPlayer(Item item, PlayerResult player)
	{
		this.Item = item;
		this.player = player;
		displayType = DisplayType.Player;
	}

	public IEnumerator Reveal()
	{
		switch(displayType)
		{
			case DisplayType.Item:
			case DisplayType.TrainingCard:
			{
				// Both cases wait until the reveal tween group finishes before Reveal completes.
				yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, revealTweenGroup, AnimationOrTween.Direction.Forward));
			}
			break;
			case DisplayType.Player:
			{
				yield return StartCoroutine(RevealPlayer());
			}
			break;
		}
	}

	public IEnumerator Fade()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, fadeTweenGroup, AnimationOrTween.Direction.Forward));
	}

	private IEnumerator RevealPlayer()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, revealTweenGroup, AnimationOrTween.Direction.Forward));

		// The card parent is activated only after the reveal tween, so the card appears once that
		// tween has finished.
		playerCardParent.SetActive(true);
		var entry = CreatePlayerEntry();
		entry.Init(player, RewardTier.None);
		yield return StartCoroutine(entry.ShowPlayerCyclingDrama());

		// For players, the count label holds the position and the description holds the player
		// name.
		var positionString = EnumConverter.PlayerPositionToString(player.primaryPosition);
		SetLabels(positionString, player.PlayerName);

	}

	private void SetLabels(string quantity, string description)
	{
		itemCount.text = quantity;
		itemDescription.text = description;
	}


	private PackOpeningRevealEntry CreatePlayerEntry()
	{
		var go = NGUITools.AddChild(playerCardLocator, playerCardPrefab);
		var entry = go.GetComponent<PackOpeningRevealEntry>();

		return entry;
	}

	private void CreateTrainingCardEntry(TrainingCardResult trainingCardResult)
	{
		SetLabels(string.Empty, Item.displayName);

		var go = NGUITools.AddChild(trainingCardLocator, trainingCardPrefab);
		var entry = go.GetComponent<TrainingCardHolder>();
		entry.Init(trainingCardResult);
		// The card's glamour particles are turned off after Init.
		entry.DisableGlamourParticles();
	}

	private void CreateItemEntry(ItemResult item)
	{
		// A count is shown only above 1. Quantity 3 shows "3", and quantity 1 shows nothing.
		var quantity = item.quantity > 1 ? item.quantity.ToString() : string.Empty;
		SetLabels(quantity, item.displayName);

		var go = NGUITools.AddChild(itemLocator, itemEntryPrefab);
		// The item prefab is used through its ItemBaseEntry component, and its texture is set with
		// glow.
		var entry = go.GetComponent<ItemBaseEntry>();
		entry.SetTextureWithGlow(item);
	}
}
