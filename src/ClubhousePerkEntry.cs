/*
 * Shows one clubhouse perk with its title, ability icon, progress bar, current and next value and
 * upgrade price. Init draws everything from the clubhouse data. Refresh first animates the bar
 * toward the new progress and then calls Init again to redraw all fields. At max level, the entry
 * shows the max-level section and disables its purchase button; otherwise it hands the ability and
 * clubhouse to the button.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class ClubhousePerkEntry : MonoBehaviour
{
    [Header("Sections")]
    public GameObject maxLevelSection;

    [Header("Labels")]
    public UILabel title;
    public UILabel valueNow;
    public UILabel valueNext;
    public UILabel price;

    [Header("Sprites")]
    public UISprite attributeSprite;
    public UISprite currencySprite;

    [Header("Progress")]
    public UISlider progressSlider;
    public UILabel progressAmount;

    [Header("Button")]
    public ClubhousePerksButton perksButton;

    private PlayerAbilityId playerAbility;

    /// <summary>
    /// Fraction of the bar filled per second during Refresh. At 0.25, a full bar takes 4 seconds,
    /// and going from 0.2 to 0.45 takes about 1 second.
    /// </summary>
    public float progressBarTweenSpeed = 0.25f;
    
    public void Init(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
    {
        this.playerAbility = playerAbility;
        SetTitle(playerAbility);
        SetSprites(playerAbility);
        SetProgress(playerAbility, clubhouse);
        SetPerkData(playerAbility, clubhouse);
    }

    /// <summary>
    /// Stepping is switched off while the bar climbs so it moves smoothly instead of snapping to
    /// steps, and it is restored afterwards. The bar only grows, so if the new progress is not
    /// higher the loop is skipped and Init sets the value directly.
    /// </summary>
    public IEnumerator Refresh(ClubhouseResult clubhouse)
    {
        var progressSteps = progressSlider.numberOfSteps;
        progressSlider.numberOfSteps = 0;
        var newValue = ClubhousePerksLogic.Progress(playerAbility, clubhouse);

        while (progressSlider.value < newValue)
        {
            progressSlider.value += Time.deltaTime * progressBarTweenSpeed;
            yield return null;
        }
        progressSlider.numberOfSteps = progressSteps;
        Init(playerAbility, clubhouse);
    }

    private void ShowMaxLevel()
    {
        maxLevelSection.SetActive(true);
        currencySprite.gameObject.SetActive(false);
        DisableButton();
    }

    private void DisableButton()
    {
        perksButton.Disable();
    }

    /// <summary>
    /// The max-level check decides both the button handling and whether next value and price are
    /// shown. The current value is always shown.
    /// </summary>
    private void SetPerkData(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
    {
        var maxLevelReached = ClubhousePerksLogic.HasReachedMaxLevelForAbility(playerAbility, clubhouse);
        if (maxLevelReached)
        {
            ShowMaxLevel();
        }
        else
        {
            SetButton(playerAbility, clubhouse);
        }
        SetNowValue(playerAbility, clubhouse);
        SetNextValue(playerAbility, clubhouse, maxLevelReached);
        SetPrice(playerAbility, clubhouse, maxLevelReached);
    }

    private void SetTitle(PlayerAbilityId playerAbility)
    {
        title.text = ClubhousePerksLogic.PerkTitle(playerAbility);
    }

    private void SetNowValue(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
    {
        valueNow.text = ClubhousePerksLogic.CurrentValue(playerAbility, clubhouse).ToString();
    }

    private void SetNextValue(PlayerAbilityId playerAbility, ClubhouseResult clubhouse, bool isAtMaxLevel)
    {
        // At max level the next-value label keeps whatever text it already had.
        if(isAtMaxLevel) return;
        valueNext.text = ClubhousePerksLogic.NextValue(playerAbility, clubhouse).ToString();
    }

    private void SetPrice(PlayerAbilityId playerAbility, ClubhouseResult clubhouse, bool isAtMaxLevel)
    {
        price.gameObject.SetActive(!isAtMaxLevel);
        if (!isAtMaxLevel)
        {
            price.text = ClubhousePerksLogic.Price(playerAbility, clubhouse).ToString();
        }
    }

    private void SetSprites(PlayerAbilityId playerAbility)
    {
        attributeSprite.spriteName = ClubhousePerksLogic.AbilitySprite(playerAbility);
    }

    private void SetProgress(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
    {
        progressAmount.text = ClubhousePerksLogic.ProgressValue(playerAbility, clubhouse);
        progressSlider.value = ClubhousePerksLogic.Progress(playerAbility, clubhouse);
    }

    /// <summary>
    /// The button is always given its data, but it is disabled again when the viewer lacks admin
    /// privilege.
    /// </summary>
    private void SetButton(PlayerAbilityId playerAbility, ClubhouseResult clubhouse)
    {
        perksButton.Init(this, playerAbility, clubhouse);
        if (!ClubhousePermissionsLogic.HasAdminPriviledge)
        {
            DisableButton();
        }
    }
}
