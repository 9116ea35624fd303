/*
 * Shows a two-button choice between the pitcher side and the defensive side. The title and extras
 * depend on the Choice: Training adds an inventory bar and card counts, Combine adds the bar,
 * Skills adds skill-count badges, and Roster adds nothing. CreateClicklistener must run before
 * TrainingFTE or SkillsFTE, because both use the listener it stores.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class PlayerChoicePanel : BasePanel {

    [Header("Prefabs")]
    public GameObject inventoryBarPrefab;
    public GameObject inventoryBarParent;
    public GameObject trainingCardCountPrefab;
    public GameObject countIndicatorPrefab;

    [Header("Locators")]
    public GameObject leftCountLocator;
    public GameObject rightCountLocator;

    [Header("Labels")]
    public UILabel titleLabel;
    public UILabel leftButtonLabel;
    public UILabel rightButtonLabel;

    [Header("Sprites")]
    public UISprite leftButtonSprite;
    public UISprite rightButtonSprite;

    [Header("Buttons")]
    public UIButton leftButton;
    public UIButton rightButton;

    [Header("FTE")]
    public GameObject FTEParent;

    InventoryBar inventoryBar;
    ClickListener c;

    public static PlayerChoicePanel Create() {
        return PanelHelper.Create<PlayerChoicePanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public void Init(PlayerChoiceCommand.Choice choice) {

        InitChoice(choice);

    }

    public ClickListener CreateClicklistener() {
        c = new ClickListener();
        c.Attach(leftButton);
        c.Attach(rightButton);

        return c;
    }

    /// <summary>
    /// During the training tutorial, only the right button stays clickable, and the tutorial
    /// overlay is shown.
    /// </summary>
    public void TrainingFTE() {
        c.EnableAllButtons(false);
        c.EnableButtonsInList(new List<UIButton> { rightButton }, true);
        FTEParent.SetActive(true);
    }

    /// <summary>
    /// Only the button for the role stays clickable: right for batters, left for any other role.
    /// Unlike TrainingFTE, this does not activate the tutorial overlay.
    /// </summary>
    public void SkillsFTE(PlayerRole role) {
        c.EnableAllButtons(false);
        c.EnableButtonsInList(new List<UIButton> { role == PlayerRole.Batter ? rightButton : leftButton }, true);
    } 

    void InitChoice(PlayerChoiceCommand.Choice choice) {
        // All four choices use the same pitcher and defensive button labels; a Choice not handled
        // here leaves the labels as they are.
        switch (choice) {
            case PlayerChoiceCommand.Choice.Training:
                titleLabel.text = StringTable.GetString("choice.training");
                leftButtonLabel.text = StringTable.GetString("generic.pitchers");
                rightButtonLabel.text = StringTable.GetString("generic.defensive");
                CreateInventoryBar();
                InitTrainingCardCount();
                break;
            case PlayerChoiceCommand.Choice.Roster:
                titleLabel.text = StringTable.GetString("choice.roster");
                leftButtonLabel.text = StringTable.GetString("generic.pitchers");
                rightButtonLabel.text = StringTable.GetString("generic.defensive");
                break;

            case PlayerChoiceCommand.Choice.Combine:
                titleLabel.text = StringTable.GetString("choice.combine");
                leftButtonLabel.text = StringTable.GetString("generic.pitchers");
                rightButtonLabel.text = StringTable.GetString("generic.defensive");
                CreateInventoryBar();
                break;

            case PlayerChoiceCommand.Choice.Skills:
                titleLabel.text = StringTable.GetString("choice.skills");
                leftButtonLabel.text = StringTable.GetString("generic.pitchers");
                rightButtonLabel.text = StringTable.GetString("generic.defensive");
                SetSkillIndicators();
                break;
        }
    }

    void CreateInventoryBar() {

        inventoryBar = InventoryBar.CreateFromPrefab(inventoryBarPrefab, inventoryBarParent);
        inventoryBar.Init(true);
    }

    /// <summary>
    /// The left button counts pitcher cards and the right counts batter cards, matching the button
    /// labels.
    /// </summary>
    void InitTrainingCardCount() {
        GameObject leftGo = NGUITools.AddChild(leftCountLocator, trainingCardCountPrefab);
        TrainingCardCount leftCount = leftGo.GetComponent<TrainingCardCount>();
        leftCount.Init(TrainingCardCount.Mode.PitcherCards);

        GameObject rightGo = NGUITools.AddChild(rightCountLocator, trainingCardCountPrefab);
        TrainingCardCount rightCount = rightGo.GetComponent<TrainingCardCount>();
        rightCount.Init(TrainingCardCount.Mode.BatterCards);
    }

    /// <summary>
    /// value1 is shown on the left and value2 on the right, and a badge is created only for a
    /// positive count. For example, counts of 0 and 4 show a single badge reading 4 on the right.
    /// </summary>
    void SetSkillIndicators() {
        IntTuple counts = SkillsLogic.SkillCountsByPlayerRoles;
        if (counts.value1 > 0) {
            CountIndicator countFat = CreateIndicator(leftCountLocator);
            countFat.Init(counts.value1);
        }
        if (counts.value2 > 0) {
            CountIndicator countThin = CreateIndicator(rightCountLocator);
            countThin.Init(counts.value2);
        }
    }
    CountIndicator CreateIndicator(GameObject locator) {
        GameObject go = NGUITools.AddChild(locator, countIndicatorPrefab);
        return go.GetComponent<CountIndicator>();
    }
}
