/*
 * A shop tile for one positional player pack. Init stores the pack, shows either the premium
 * currency sprite or the basic currency texture, starts loading the pack image and fills the
 * price, position and rank labels. The caller registers the buy and info buttons into its own
 * ClickListener through AppendClickListener and enables or disables them with SetButtonsState.
 * Once SetSoldOut has run, the buy button stays disabled. OnDestroy removes this entry from
 * ImageLoader.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerPackEntry : MonoBehaviour
{
	[Header("GameObjects")]
	public GameObject playerPackParent;
	public GameObject soldOutOverlay;
	public GameObject textureSheenEffect;
	
	[Header("Buttons")]
	public UIButton playerPackBuyButton;
	public UIButton playerPackInfoButton;
	
	[Header("Textures")]
	public UITexture playerPackTexture;
	public UITexture packCurrencyTexture;
	
	[Header("Sprites")]
	public UISprite premiumCurrencySprite;
	
	[Header("Labels")]
	public UILabel playerPackPriceLabel;
	public UILabel playerPackRankLabel;
	public UILabel playerPackPositionLabel;

	/// <summary>
	/// Set by SetSoldOut; it makes SetButtonsState leave the buy button untouched from then on.
	/// </summary>
	private bool isSoldOut = false;

	public PositionalPlayerPackDefResult playerPack { get; private set; }

	public ClickListener AppendClickListener(ClickListener click)
	{
		click.Attach(playerPackBuyButton);
		click.Attach(playerPackInfoButton);
		return click;
	}

	/// <summary>
	/// The info button always follows state; the buy button follows it only while the pack is not
	/// sold out.
	/// </summary>
	public void SetButtonsState(bool state)
	{
		if (!isSoldOut)
		{
			SetBuyButtonState(state);
		}
		
		SetInfoButtonState(state);
	}

	private void SetBuyButtonState(bool state)
	{
		playerPackBuyButton.isEnabled = state;
	}

	private void SetInfoButtonState(bool state)
	{
		playerPackInfoButton.isEnabled = state;
	}

	public void Init(PositionalPlayerPackDefResult pack)
	{
		playerPack = pack;
		LoadImages(pack);
		SetLabels(pack);
	}

	private void SetLabels(PositionalPlayerPackDefResult pack)
	{
		playerPackPriceLabel.text = MathHelper.GetStringForCurrency(pack.price);
		playerPackPriceLabel.AssumeNaturalSize();
		playerPackPositionLabel.text = EnumConverter.PlayerPositionToFielderRole(pack.position, pack.specialization);
		// A pack at the session's maximum rank reads like "3-Star", and any lower rank gets a
		// trailing plus, as in "3-Star +".
		if (pack.rank == ApplicationSession.Instance.maxPlayerRank)
		{
			playerPackRankLabel.text = "" + (int)pack.rank + "-Star";
		}
		else
		{
			playerPackRankLabel.text = "" + (int)pack.rank + "-Star +";
		}
	}

	private void LoadImages(PositionalPlayerPackDefResult pack)
	{
		SetPremiumCurrencyShowing(pack.currency == CurrencyType.Premium);
		//HACK: pass this instance as the guard for loading duration.
		ImageLoader.instance.Load(this, MediaProvider.GetExpandedMediaUrl(pack.assetUrl), playerPackTexture);
	}
	
	/// <summary>
	/// Shows exactly one of the premium sprite and the basic clubhouse currency texture.
	/// </summary>
	private void SetPremiumCurrencyShowing(bool isPremiumCurrencyShowing)
	{
		premiumCurrencySprite.gameObject.SetActive(isPremiumCurrencyShowing);
		packCurrencyTexture.gameObject.SetActive(!isPremiumCurrencyShowing);
		if (isPremiumCurrencyShowing)
		{
			premiumCurrencySprite.spriteName = AtlasHelper.premiumCurrencySprite;
		}
		else
		{
			ClubhouseCurrencyLogic.LoadCurrencyTexture(packCurrencyTexture, ClubhouseCurrencyLogic.ClubhouseCurrencyType.Basic, ItemSize.Small, false);
		}
	}
	
	/// <summary>
	/// Disables buying, hides price and currency icons and shows the sold-out overlay and sheen.
	/// The flag is set so later SetButtonsState calls keep buying disabled.
	/// </summary>
	public void SetSoldOut()
	{
		SetBuyButtonState(false);
		HideBuyButtonDetails();
	
		textureSheenEffect.gameObject.SetActive(true);
		soldOutOverlay.SetActive(true);
		
		isSoldOut = true;
	}
	
	private void HideBuyButtonDetails()
	{
		playerPackPriceLabel.gameObject.SetActive(false);
		packCurrencyTexture.gameObject.SetActive(false);
		premiumCurrencySprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Removes this instance, the same key given to ImageLoader.Load, from the loader.
	/// </summary>
	void OnDestroy()
	{
		ImageLoader.instance.Remove(this);
	}
}
