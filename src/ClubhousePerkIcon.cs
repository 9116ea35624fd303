/*
 * Shows one active clubhouse training buff as an icon with a tooltip, and can fly a bonus effect
 * from the icon to a target. Init looks up the buff amount once and uses it for both the effect
 * text and the tooltip, then records the effect. PlayBonusEffect depends on the bonus text cached
 * by Init, so Init must run first.
 */
using UnityEngine;

public class ClubhousePerkIcon : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject effectPrefab;

    [Header("Sprites")]
    public UISprite perkIcon;

    [Header("TooltipElements")]
    public UILabel tooltipTitle;
    public UILabel tooltipDescription;

    public VisibilityTweener tooltipVisibilityTweener;

    /// <summary>
    /// Cached by Init and later passed to each bonus effect spawned by PlayBonusEffect.
    /// </summary>
    private string trainingBonusValueText;

    public BuffEffectType Effect { get; private set; }

    public void Init(BuffEffectType buffEffect)
    {
        var buffValue = RosterLogic.BuffAmount(buffEffect);
        SetIcon(buffEffect);
        SetBuffValueText(buffValue);
        SetPerkTooltip(ClubhousePerksLogic.ClubhousePerkBuffToPlayerAbilityId(buffEffect), buffValue);
        Effect = buffEffect;
    }

    private void SetIcon(BuffEffectType buffEffect)
    {
        perkIcon.spriteName = AtlasHelper.ClubhouseBuffEffectTypeToSpriteName(buffEffect);
    }

    private void SetBuffValueText(float buffValue)
    {
        trainingBonusValueText = TrainingLogic.GetFormattedTrainingCardBonusTextFromValue(buffValue, true);
    }

    private void SetPerkTooltip(PlayerAbilityId playerAbilityType, float buffValue)
    {
        SetPerkTooltipTitleColor(playerAbilityType);
        SetPerkTooltipText(playerAbilityType, buffValue);
    }

    private void SetPerkTooltipTitleColor(PlayerAbilityId playerAbilityType)
    {
        tooltipTitle.color = GameColors.Instance.GetColorForBuffType(playerAbilityType);
    }

    /// <summary>
    /// The amount is formatted as a percentage, so 0.15 reads "15%". The ability name is
    /// lower-cased and labelled batting or pitching, for example "... of 15% for batting power."
    /// </summary>
    private void SetPerkTooltipText(PlayerAbilityId playerAbilityType, float buffValue)
    {
        var formattedBonusValue = buffValue.ToString("##%");
        var playerAbilityName = ClubhousePerksLogic.AbilityTitle(playerAbilityType).ToLower();
        var battingOrPitching = ClubhousePerksLogic.IsBattingAbility(playerAbilityType) ? "batting" : "pitching";

        tooltipDescription.text = "Your clubhouse grants a training bonus of " + formattedBonusValue + " for " + battingOrPitching + " " + playerAbilityName + ".";
    }

    /// <summary>
    /// An icon counts as active only when its effect is something other than None.
    /// </summary>
    public bool IsActive
    {
        get { return Effect != BuffEffectType.None; }
    }

    /// <summary>
    /// Spawns the effect as a child of this icon, sets it up to travel from here to the target with
    /// the cached bonus text, resets its scale to one, then starts its tween, after which it
    /// deletes itself.
    /// </summary>
    public void PlayBonusEffect(Transform to)
    {
        var effectObject = gameObject.AddChild(effectPrefab);
        var trainingCardEffects = effectObject.GetComponent<TrainingCardEffects>();

        trainingCardEffects.Init(gameObject.transform, to, trainingBonusValueText);
        effectObject.transform.localScale = Vector3.one;
        effectObject.transform.parent = gameObject.transform;

        trainingCardEffects.PlayTweenAndDelete();

    }
}
