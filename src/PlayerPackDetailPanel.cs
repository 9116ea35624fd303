/*
 * Shows the detail view of a positional player pack. It loads a details image, fills in the price
 * and currency icon, builds the title and rank labels, and tints them by the pack's reward tier.
 * The spinner stays up and the details stay hidden until the image arrives. Unless the image
 * callback has already run before Load returns, the spinner also stays for at least
 * minLoadingSpinnerTime. The image callback and the spinner timer coordinate only through the
 * textureLoaded and canSetTexture flags. OnDestroy removes the panel from ImageLoader.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerPackDetailPanel : BasePanel
{
    [Header("Loading Spinner")]
    public GameObject loadingSpinner;
    public float minLoadingSpinnerTime = 0.5f;

    [Header("GameObjects")]
    public GameObject detailsParent;
    
    [Header("Buttons")]
    public UIButton buyButton;

    [Header("Tables")]
    public UITable buttonBuyTable;

    [Header("Textures")]
    public UITexture detailBackgroundTexture;
    public UITexture packCurrencyTexture;

    [Header("Sprites")]
    public UISprite premiumCurrencySprite;
    public UISprite titleUnderscoreSprite;

    [Header("Labels")]
    public UILabel virtualCurrencyPriceLabel;
    public UILabel titleLabel;
    public UILabel guaranteedRankLabel;
    public UILabel possibleBonusRankLabel;
    public UILabel fielderRoleOfPossibleBonusRankLabel;
    public UILabel mlbPlayerLabel;

    [Header("Colors")]
    public Color bronzeGradientBottomColor;
    public Color bronzeColorTintColor;
    public Color silverGradientBottomColor;
    public Color silverColorTintColor;
    public Color goldGradientBottomColor;
    public Color goldColorTintColor;

    /// <summary>
    /// textureLoaded records that the image callback has run. canSetTexture is the gate that
    /// SetTextureResult waits on before showing the details.
    /// </summary>
    bool textureLoaded = false;
    bool canSetTexture = false;

    // Override this property and set it to true on any panel where you need the panel to fade with the rest of the UI.
    // This overrides the default behavior that won't fade a panel because most panels have their own custom enter and exit animations.
    public override bool DoWeNeedAPanelInitFade
    {
        get { return true; }
    }

    public static PlayerPackDetailPanel Create()
    {
        PlayerPackDetailPanel panel = PanelHelper.Create<PlayerPackDetailPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener click = new ClickListener();
        click.Attach(buyButton);
        return click;
    }

    public void Init(PositionalPlayerPackDefResult playerPack)
    {
        // We intentionally keep the spinning spinner up in this case to give the impression of the panel loading.
        loadingSpinner.SetActive(true);
        buyButton.gameObject.SetActive(false);

        // The gate is open only while Load runs. If ImageLoader calls back during Load, the
        // texture is applied at once and the minimum spinner wait is skipped. Otherwise the gate
        // stays shut until WaitMinimumSpinnerTime opens it.
        canSetTexture = true;
        // The details image URL is the pack's asset URL with "_details" appended, expanded by
        // MediaProvider.
        ImageLoader.instance.Load(this, MediaProvider.GetExpandedMediaUrl(playerPack.assetUrl + "_details"), HandleImageLoaderResult);
        canSetTexture = false;

        if (!textureLoaded)
        {
            StartCoroutine(WaitMinimumSpinnerTime());
        }

        SetBuyButtonPriceLabel(playerPack);
        SetBuyButtonCurrencyIcon(playerPack);
        SetContentLabelsText(playerPack);
        // The rank is converted to a reward tier, which chooses the label colors and the
        // underscore color.
        SetContentLabelsColors(EnumConverter.PlayerRankToRewardTier(playerPack.rank));
        SetTitleUnderscoreColor(EnumConverter.PlayerRankToRewardTier(playerPack.rank));
    }

    /// <summary>
    /// A null texture is logged, but it is still applied, and the details and buy button are shown
    /// anyway.
    /// </summary>
    void HandleImageLoaderResult(string url, Texture2D texture)
    {
        textureLoaded = true;

        if (texture == null)
        {
            Debug.LogError("No texture loaded for URL: " + url);
        }

        StartCoroutine(SetTextureResult(texture));
    }

    /// <summary>
    /// Checks the gate once per frame. If the timer has already opened it when the image arrives,
    /// it applies the texture at once.
    /// </summary>
    IEnumerator SetTextureResult(Texture2D texture)
    {
        while (canSetTexture == false)
        {
            yield return null;
        }

        detailBackgroundTexture.mainTexture = texture;
        loadingSpinner.SetActive(false);
        detailsParent.SetActive(true);
        buyButton.gameObject.SetActive(true);
    }

    IEnumerator WaitMinimumSpinnerTime()
    {
        yield return new WaitForSeconds(minLoadingSpinnerTime);

        canSetTexture = true;
    }

    void SetBuyButtonPriceLabel(PositionalPlayerPackDefResult playerPack)
    {
        this.virtualCurrencyPriceLabel.text = MathHelper.GetStringForCurrency(playerPack.price);
    }

    void SetBuyButtonCurrencyIcon(PositionalPlayerPackDefResult playerPack)
    {
        this.SetPremiumCurrencyShowing(playerPack.currency == CurrencyType.Premium);
    }

    /// <summary>
    /// Only one icon is visible at a time: the premium sprite for premium packs, or else the basic
    /// clubhouse currency texture. Then the button's table is passed to OneTick.
    /// </summary>
    void SetPremiumCurrencyShowing(bool isPremiumCurrencyShowing)
    {
        this.premiumCurrencySprite.gameObject.SetActive(isPremiumCurrencyShowing);
        this.packCurrencyTexture.gameObject.SetActive(!isPremiumCurrencyShowing);

        if (isPremiumCurrencyShowing == true)
        {
            this.premiumCurrencySprite.spriteName = AtlasHelper.premiumCurrencySprite;
        }
        else
        {
            ClubhouseCurrencyLogic.LoadCurrencyTexture(this.packCurrencyTexture, ClubhouseCurrencyLogic.ClubhouseCurrencyType.Basic, ItemSize.Small, false);
        }

        StartCoroutine(OneTick(buttonBuyTable));
    }

    /// <summary>
    /// The bonus rank is one above the guaranteed rank. For example, rank 3 gives "Rank 3
    /// &lt;role&gt;" and "Rank 4". The title reads "&lt;tier&gt; &lt;role&gt; Pack".
    /// </summary>
    void SetContentLabelsText(PositionalPlayerPackDefResult playerPack)
    {
        string fielderRoleName = EnumConverter.PlayerPositionToFielderRole(playerPack.position);
        string rewardTierName = EnumConverter.PlayerRankToRewardTier(playerPack.rank).ToString();

        this.SetPackTitle(rewardTierName, fielderRoleName);
        this.SetGuaranteedRankLabel((int)playerPack.rank, fielderRoleName);
        this.SetBonusRankLabel((int)playerPack.rank + 1, fielderRoleName);
    }

    void SetPackTitle(string rewardTierName, string fielderRoleName)
    {
        this.titleLabel.text = rewardTierName + " " + fielderRoleName + " Pack";
    }

    void SetGuaranteedRankLabel(int guaranteedPlayerRank, string fielderRoleName)
    {
        this.guaranteedRankLabel.text = "Rank " + guaranteedPlayerRank.ToString() + " " + fielderRoleName;
    }

    void SetBonusRankLabel(int possibleBonusPlayerRank, string fielderRoleName)
    {
        this.possibleBonusRankLabel.text = "Rank " + possibleBonusPlayerRank.ToString();
        this.fielderRoleOfPossibleBonusRankLabel.text = fielderRoleName;
    }

    /// <summary>
    /// All five content labels get the same gradient bottom and tint, both taken from the tier.
    /// </summary>
    void SetContentLabelsColors(RewardTier rewardTier)
    {
        Color gradientBottomColor = GetGradientBottomColorForRewardTier(rewardTier);
        Color colorTintColor = GetColorTintColorForRewardTier(rewardTier);

        System.Collections.Generic.List<UILabel> labelsThatNeedTinting = new System.Collections.Generic.List<UILabel>();
        labelsThatNeedTinting.Add(this.titleLabel);
        labelsThatNeedTinting.Add(this.guaranteedRankLabel);
        labelsThatNeedTinting.Add(this.possibleBonusRankLabel);
        labelsThatNeedTinting.Add(this.fielderRoleOfPossibleBonusRankLabel);
        labelsThatNeedTinting.Add(this.mlbPlayerLabel);

        foreach (UILabel label in labelsThatNeedTinting)
        {
            label.gradientBottom = gradientBottomColor;
            label.color = colorTintColor;
        }
    }

    /// <summary>
    /// Tiers other than Bronze, Silver and Gold log a warning and fall back to the bronze colors.
    /// The tint lookup below follows the same rule.
    /// </summary>
    Color GetGradientBottomColorForRewardTier(RewardTier rewardTier)
    {
        switch(rewardTier)
        {
            case RewardTier.Bronze:
                return this.bronzeGradientBottomColor;
            case RewardTier.Silver:
                return this.silverGradientBottomColor;
            case RewardTier.Gold:
                return this.goldGradientBottomColor;
            default:
                Debug.LogWarning("reward tier of " + rewardTier + " is not recognized to have a corresponding gradient bottom color");
                return this.bronzeGradientBottomColor;
        }
    }

    Color GetColorTintColorForRewardTier(RewardTier rewardTier)
    {
        switch (rewardTier)
        {
            case RewardTier.Bronze:
                return this.bronzeColorTintColor;
            case RewardTier.Silver:
                return this.silverColorTintColor;
            case RewardTier.Gold:
                return this.goldColorTintColor;
            default:
                Debug.LogWarning("reward tier of " + rewardTier + " is not recognized to have a corresponding gradient bottom color");
                return this.bronzeColorTintColor;
        }
    }

    void SetTitleUnderscoreColor(RewardTier rewardTier)
    {
        Color colorTintColor = GetColorTintColorForRewardTier(rewardTier);
        this.titleUnderscoreSprite.color = colorTintColor;
    }

    /// <summary>
    /// Removes this panel from ImageLoader, where Init registered it through Load(this, ...).
    /// </summary>
    void OnDestroy()
    {
        ImageLoader.instance.Remove(this);
    }
}
