/*
 * Colours a buff icon, its glow, title, flare and all button states from the buff's ability
 * colour, and toggles a tooltip. Batters look up the ability with the batting map, and every other
 * role uses the fielding map.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class SkillBuffWithTooltip : MonoBehaviour
{
    public UIButton skillButton;

    [Header("BuffElements")]
    public UISprite icon;
    public UISprite iconGlow;
    public UISprite background;

    [Header("TooltipElements")]
    public UILabel title;

    [Header("Texture")]
    public UITexture flare;

    public VisibilityTweener tooltipVisibilityTweener;

    public void Init(PlayerBase player, BuffEffectType effectType)
    {
        Color skillColor;

        if (player.role == PlayerRole.Batter)
        {
            skillColor = GameColors.Instance.GetColorForBuffType(SkillsMap.GetAbilityForEffectTypeBatting(effectType));
        }
        else
        {
            skillColor = GameColors.Instance.GetColorForBuffType(SkillsMap.GetAbilityForEffectTypeFielding(effectType));
        }


        // Icon, glow, background, title and flare are optional and skipped when unassigned, but
        // skillButton must be set.
        if (icon != null)
        {
            icon.spriteName = SkillsMap.EnumToImageName(effectType, SkillsMap.ImageType.Size64);
            icon.color = skillColor;
        }

        if (iconGlow != null)
        {
            iconGlow.spriteName = SkillsMap.EnumToIconBackground(effectType, SkillsMap.ImageType.Glow);
            iconGlow.color = skillColor;
        }

        if (background != null)
        {
            background.spriteName = SkillsMap.EnumToIconBackground(effectType, SkillsMap.ImageType.Size64);
        }

        if (title != null)
        {
            title.color = skillColor;
        }

        // All three button states share one colour, so hovering or pressing gives no colour
        // change.
        skillButton.defaultColor = skillButton.hover = skillButton.pressed = skillColor;

        if (flare != null)
        {
            flare.color = skillColor;
        }
    }

    public void Toggle()
    {
        tooltipVisibilityTweener.Toggle();
    }
}
