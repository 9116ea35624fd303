/*
 * Sets a skill icon and its background from a buff effect type, and optionally shows the skill's
 * description. The icon colour always comes from the fielding ability map, whatever the player's
 * role.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class SkillIconWithDescriptionEntry : MonoBehaviour
{
    [Header("Sprites")]
    public UISprite icon;
    public UISprite background;

    [Header("Labels")]
    public UILabel description;

    public GameObject descriptionSection;

    public void Init(BuffEffectResult buff)
    {
        InitIcons(buff.effectType);
        descriptionSection.SetActive(true);

        var skill = SkillsLogic.GetSkillOfType(buff.effectType);
        description.text = skill.description;
    }

    /// <summary>
    /// The two InitWithoutDescription overloads differ only in the result type they accept. Both
    /// hide the description section.
    /// </summary>
    public void InitWithoutDescription(BuffResult buff)
    {
        InitIcons(buff.effectType);
        descriptionSection.SetActive(false);
    }

    public void InitWithoutDescription(BuffEffectResult effectResult)
    {
        InitIcons(effectResult.effectType);
        descriptionSection.SetActive(false);
    }

    private void InitIcons(BuffEffectType effectType)
    {
        icon.spriteName = SkillsMap.EnumToImageName(effectType, SkillsMap.ImageType.Size64);
        icon.color = GameColors.Instance.GetColorForBuffType(SkillsMap.GetAbilityForEffectTypeFielding(effectType));
        background.spriteName = SkillsMap.EnumToIconBackground(effectType, SkillsMap.ImageType.Size64);
    }
}
