/*
 * Shows a player's skill-upgrade entry with name, rank badge and card. It adds a diamond position
 * display without out-of-position tinting, the count of unspent ability points, and three skill
 * selectors chosen by role. SkillPoints keeps the count computed during Init.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerSkillEntrySmall : MonoBehaviour
{
    public PlayerResult Player { get; private set; }

    public GameObject skillCountIndicatorSection;

    #region Buttons
    [Header("Buttons")]
    public SkillSelector skillSelectorLeft;
    public SkillSelector skillSelectorMiddle;
    public SkillSelector skillSelectorRight;
    #endregion

    #region Misc
    [Header("Misc")]
    public UILabel playerName;
    public UISprite rankSprite;
    public PlayerCardTexture playerCardTexture;
    public UILabel unusedSkillPoints;
    public PlayerPositionOnDiamond diamondPosition;

    public int SkillPoints { get; private set; }
    #endregion

    public void Init(PlayerResult player)
    {
        Player = player;
        playerName.text = Player.lastName;
        rankSprite.spriteName = AtlasHelper.PlayerRankToSpriteName(Player.rank,false);
        playerCardTexture.SetPlayer(Player);

        // Diamond
        diamondPosition.TintPlayersOutOfPosition = false;
        diamondPosition.Init(Player);

        // Remaining Point Indicator
        SkillPoints = SkillsLogic.CountOfAllAvailableAbilityPoints(Player);
        unusedSkillPoints.text = SkillPoints.ToString();
        // The indicator appears only when at least one point is available.
        skillCountIndicatorSection.SetActive(SkillPoints > 0);

        // Skill Selectors
        SetSkillSelectors();
    }

    private void SetSkillSelectors()
    {
        // Pitchers get the three pitching abilities, and every other role gets the batting ones.
        if (Player.role == PlayerRole.Pitcher)
        {
            skillSelectorLeft.Init(Player, PlayerAbilityId.PitchingFocus);
            skillSelectorMiddle.Init(Player, PlayerAbilityId.PitchingSpeed);
            skillSelectorRight.Init(Player, PlayerAbilityId.PitchingMojo);
        }
        else
        {
            skillSelectorLeft.Init(Player, PlayerAbilityId.BattingVision);
            skillSelectorMiddle.Init(Player, PlayerAbilityId.BattingPower);
            skillSelectorRight.Init(Player, PlayerAbilityId.BattingLuck);
        }
    }
}
