/*
 * Shows the skill chosen at a milestone, or an empty slot when a skill could still be chosen
 * there. Otherwise both sections stay hidden.
 */
using Baseball.DAO.Results;
using UnityEngine;

/// <summary>
/// Represents one milestone on a skill tree.
/// </summary>
public class SkillIconEntrySmall : MonoBehaviour
{
    public GameObject activeSection;
    public GameObject unusedSection;

    public UISprite activeSprite;
    public UISprite backgroundSprite;

    private void Awake()
    {
        // Both sections start hidden, so a milestone with no chosen skill and no available choice
        // shows nothing.
        activeSection.SetActive(false);
        unusedSection.SetActive(false);
    }

    public void Init(PlayerBase player, PlayerAbilityId abilityId, TrainingMilestoneResult mileStone, Color skillColor)
    {
        var selectedSkill = SkillsLogic.SelectedSkillForMilestone(player, mileStone, abilityId);

        // A chosen skill takes precedence. The available-choice check runs only when no skill is
        // chosen.
        if (selectedSkill != BuffEffectType.None)
        {
            activeSection.SetActive(true);

            backgroundSprite.spriteName = SkillsMap.EnumToIconBackground(selectedSkill, SkillsMap.ImageType.Size64);
            activeSprite.spriteName = SkillsMap.EnumToImageName(selectedSkill, SkillsMap.ImageType.Size64);

            activeSprite.color = skillColor;
        }
        else if (SkillsLogic.CanSelectBuffForMilestone(player, abilityId, mileStone))
        {
            unusedSection.SetActive(true);
        }
    }
}
