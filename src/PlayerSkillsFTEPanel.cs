/*
 * Turns on tutorial sections for the player skills flow. The role choice, player selection and
 * skill training sections are activated only here, and the completion button is the one control
 * attached to the click listener.
 */
using UnityEngine;

public class PlayerSkillsFTEPanel : BasePanel {
	[Header("Sections")]
	public GameObject trainingSection;
    public GameObject playerChoiceBatterSection;
    public GameObject playerChoicePitcherSection;
	public GameObject playerSelectSection;

	[Header("TrainingFTEHelpers")]
	public UIPlayTween trainingTweens;
	public int activateTrainingFTETweenGroup = 6;
	public int DeactivateTrainingFTETweenGroup = 7;

	[Header("Buttons")]
	public UIButton playerSelectionCompletedButton;

    GameObject lastEntryActedOn;

	public static PlayerSkillsFTEPanel Create() {
        return PanelHelper.Create<PlayerSkillsFTEPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public ClickListener CreateClicklistener() {
		var click = new ClickListener();
        
        click.Attach(playerSelectionCompletedButton);

        return click;
	}

    public void ShowChoice(PlayerRole role) {
        if (role == PlayerRole.Batter) {
            playerChoiceBatterSection.SetActive(true);
        } else {
            playerChoicePitcherSection.SetActive(true);
        }
    }

    public void ShowPlayerSelect() {
        playerSelectSection.SetActive(true);
    }

	public void ShowSkillTraining() {
		trainingSection.SetActive(true);

		// The section is activated first, then its tween group is played forward.
		trainingTweens.tweenGroup = activateTrainingFTETweenGroup;
		trainingTweens.Play(true);
	}
}
