/*
 * Displays one reward item. Four Init variants share SetItem and SetReward. They differ in whether
 * a tooltip child is created and whether the texture comes from the item result or its asset URL.
 * SetReward fills the glow texture and the name, quantity and context labels, skipping any that
 * are unassigned. Checkmarks are hidden at Awake and shown by SetCompleted.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class ItemEntry : MonoBehaviour
{
	[Header("Prefabs")]
	public GameObject tooltipTopPrefab;
	public GameObject tooltipBottomPrefab;

	[Header("Locators")]
	public GameObject tooltipLocator;

	[Header("Labels")]
	public UILabel nameLabel;
	public UILabel valueLabel;
	public UILabel contextLabel;

	[Header("Checkmarks")]
	public GameObject checkmarks;

	[Header("Textures")]
	public RewardTexture rewardTexture;
	public RewardTexture rewardGlowTexture;

	public ItemResult Item;

	public enum TooltipLocation
	{
		Top,
		Bottom
	}

	private Tooltip tooltip;

	private void Awake()
	{
		if (checkmarks != null)
		{
			checkmarks.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing for entries set up through the variants that create no tooltip.
	/// </summary>
	public void SetTooltipGlobalScaleToReadableSize()
	{
		if (tooltip != null)
		{
			tooltip.SetGlobalScaleToReadableSize();
		}
	}

	public void SetValueLabelGlobalScaleToReadableSize()
	{
		// The scale is computed from the entry's local and world scale so that the value label's
		// inherited scale is cancelled.
		var newScale = PanelHelper.GetLocalScaleToCancelScaleOffset(gameObject.transform.localScale, gameObject.transform.lossyScale);
		if (valueLabel != null)
		{
			ResizeValueLabel(newScale);
		}
	}

	private void ResizeValueLabel(Vector3 newValueLabelScale)
	{
		valueLabel.transform.localScale = newValueLabelScale;
	}

	public void Init(ItemResult item, TooltipLocation tooltipLocation)
	{
		SetItem(item);
		SetTooltip(item, tooltipLocation);
		SetTexture(item);
		SetReward(item);
	}

	public void InitWithoutTooltip(ItemResult item)
	{
		SetItem(item);
		SetTexture(item);
		SetReward(item);
	}

	public void InitUsingItemAssetUrl(ItemResult item, TooltipLocation tooltipLocation)
	{
		SetItem(item);
		SetTooltip(item, tooltipLocation);
		SetTextureFromAssetUrl(item);
		SetReward(item);
	}

	public void InitUsingItemAssetUrlWithoutTooltip(ItemResult item)
	{
		SetItem(item);
		SetTextureFromAssetUrl(item);
		SetReward(item);
	}

	public void SetCompleted()
	{
		if (checkmarks != null)
		{
			checkmarks.SetActive(true);
		}
	}

	private void SetItem(ItemResult item)
	{
		this.Item = item;
	}

	private void SetTexture(ItemResult item)
	{
		if(rewardTexture != null)
		{
			rewardTexture.SetItemResult(item, false);
		}
	}

	private void SetTextureFromAssetUrl(ItemResult item)
	{
		if(rewardTexture != null)
		{
			rewardTexture.SetItemResultUsingItemAssetUrl(item);
		}
	}

	private void SetReward(ItemResult item)
	{
		this.SetupReward(item);
	}

	private void SetTooltip(ItemResult item, TooltipLocation location)
	{
		// The top or bottom prefab is chosen by location and parented under tooltipLocator. The
		// locator and the chosen prefab must be assigned, since nothing here checks them.
		var go = NGUITools.AddChild(tooltipLocator, location == TooltipLocation.Top ? tooltipTopPrefab : tooltipBottomPrefab);
		tooltip = go.GetComponent<Tooltip>();

		// The tooltip's activationObject is set to this entry, and its text is the item's display
		// name.
		tooltip.activationObject = gameObject;
		tooltip.tooltipLabel.text = item.displayName;
	}

	private void SetupReward(ItemResult item, bool enableTooltip = true)
	{
		if(rewardGlowTexture != null)
		{
			rewardGlowTexture.SetItemResult(item, true);
		}

		if(nameLabel != null)
		{
			nameLabel.text = item.displayName;
		}

		if(valueLabel != null)
		{
			valueLabel.text = item.quantityLabel;
		}

		if (contextLabel != null)
		{
			// A null context is shown as an empty label.
			contextLabel.text = item.context != null ? item.context : string.Empty;
		}

		if (!enableTooltip && tooltip != null)
		{
			tooltip.gameObject.SetActive(false);
		}
	}
}
