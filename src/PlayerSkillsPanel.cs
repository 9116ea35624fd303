/*
 * Shows the skill tree for one player ability. Init stores the player, re-enables input, sets the
 * three attribute toggles by role and calls SwitchToSkill, which clears the selection state and
 * rebuilds the level rows and progress bar from the player's milestones. Each overlay is shown or
 * hidden by setting a tween group on the one shared playTween and playing it, guarded by a bool so
 * a repeated call plays nothing. InitSkills must run before InitProgressBar, because the bar reads
 * CurrentLevelAvailableForSelection, which InitSkills sets. Assign locks input and UnlockInput,
 * called by Init, releases it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerSkillsPanel : BasePanel
{
    [Header("Toggles and Buttons")]
    public ToggleWithCounter attrib1Toggle;
    public ToggleWithCounter attrib2Toggle;
    public ToggleWithCounter attrib3Toggle;

    [Header("Buttons")]
    public UIButton assignButton;
    public UIButton resetButton;

    [Header("Description")]
    public UILabel skillTitle;
    public UILabel skillDescription;

    [Header("SkillTree")]
    public List<SkillTreeLevel> skillLevel;

    [Header("Tweens")]
    public UIPlayTween playTween;

    [Header("ProgressBar")]
    public UISprite bar;
    public UISprite dot;
    public GameObject tooLowLevelMarker;
    /// <summary>
    /// InitProgressBar places the dot on one of these markers, picked by snapping the player's
    /// level offset, so at least one marker is needed.
    /// </summary>
    public List<GameObject> markers;
    /// <summary>
    /// InitProgressBar always reads indices 0 to 3, so this list needs at least four labels; labels
    /// past the milestone count are hidden.
    /// </summary>
    public List<UILabel> levelLabels;

    [Header("FTE")]
    public GameObject resetFTE;
    public UIButton resetFTECompleteButton;

    /// <summary>
    /// Tween group numbers played through playTween; as public fields they can be changed per
    /// instance in the Unity inspector.
    /// </summary>
    public int skillDescriptionSectionOnTween = 511;
    public int skillDescriptionSectionOffTween = 512;

    public int newSkillAvailableFadeTween = 513;
    public int newSkillAvailableScaleTween = 514;
    public int assignButtonOnTween = 516;
    public int tapForDescriptionTween = 517;
    public int resetButtonTween = 518;

    public int skillAssignedOnTween = 808;
    public int skillAssignedOffTween = 809;

    public int cameraShakeTween = 907;

    public int skillsOffScreenTween = 7002;
    public int skillsOnScreenTween = 7003;

    public int hidePanelForRenameTween = 801;
    public int showPanelForRenameTween = 802;

    PlayerBase Player;
    /// <summary>
    /// The first unlocked, unselected row found by InitSkills, or null when there is none; only
    /// this row gets the assign button.
    /// </summary>
    SkillTreeLevel CurrentLevelAvailableForSelection;
    /// <summary>
    /// The last selected row in list order; it is used only to decide whether the reset button
    /// shows.
    /// </summary>
    SkillTreeLevel LevelThatHasBeenSelected;

    /// <summary>
    /// These flags record which state was last requested for each overlay, so a Show or Hide call
    /// that matches it plays no tween.
    /// </summary>
    bool descriptionShowing = false;
    bool assignButtonShowing = false;
    bool skillAssignedShowing = false;
    bool newSkillAvailableShowing = false;
    bool tapForDescriptionShowing = false;
    bool resetButtonShowing = false;
    /// <summary>
    /// Set only by InitAfterAssigningASkill and not cleared in this class; it makes the assigned
    /// banner replace the tap hint once no selections are left.
    /// </summary>
    bool hasJustAssignedASkill = false;

    public PlayerSkillsPanel() { }

    public static PlayerSkillsPanel Create()
    {
        return PanelHelper.Create<PlayerSkillsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }
        
    /// <summary>
    /// Registers the three toggle colliders, both buttons and both icons of every row in
    /// skillLevel, so the rows must be assigned before this runs.
    /// </summary>
    public ClickListener CreateClicklistener()
    {
        var listener = new ClickListener();
        listener.Attach(attrib1Toggle.toggleCollider);
        listener.Attach(attrib2Toggle.toggleCollider);
        listener.Attach(attrib3Toggle.toggleCollider);
        listener.Attach(resetButton);
        listener.Attach(assignButton);
        foreach(var level in skillLevel)
        {
            listener.Attach(level.upperIcon.gameObject);
            listener.Attach(level.lowerIcon.gameObject);
        }

        return listener;
    }

    public void InitAfterAssigningASkill(PlayerBase player, PlayerAbilityId abilityId)
    {
        // Set before Init so that InitSkills, through ShowTapForDescriptionOrAllAssigned, already
        // sees it.
        hasJustAssignedASkill = true;

        Init(player, abilityId);
    }

    public void Init(PlayerBase player, PlayerAbilityId abilityId)
    {
        Player = player;

        UnlockInput();

        InitToggleIcons(abilityId);

        SwitchToSkill(abilityId);
    }

    public void SwitchTab(GameObject selectedTab)
    {
        attrib1Toggle.Switch(selectedTab);
        attrib2Toggle.Switch(selectedTab);
        attrib3Toggle.Switch(selectedTab);
    }

    public void ShowResetFTE()
    {
        resetFTE.SetActive(true);
    }

    /// <summary>
    /// Waits one frame per loop until the one-shot onFinished delegate fires, so a caller can yield
    /// on this coroutine until the slide-out ends.
    /// </summary>
    public IEnumerator TweenSkillsOut()
    {
        var isFinished = false;

        playTween.tweenGroup = skillsOffScreenTween;
        EventDelegate.Add(playTween.onFinished, () => { isFinished = true; }, true);
        playTween.Play( true );

        while (!isFinished) yield return null;
    }

    public bool ResetButtonShowing()
    {
        return resetButtonShowing;
    }

    public void SwitchToSkill(PlayerAbilityId abilityId)
    {
        HideResetButton();
        HideAssignButton();
        // Both references are cleared first because InitSkills makes a row available only while
        // CurrentLevelAvailableForSelection is still null.
        CurrentLevelAvailableForSelection = null;
        LevelThatHasBeenSelected = null;

        ResetDescriptionArea();
        InitSkills(abilityId);
        InitProgressBar(abilityId);
    }

    public void ChangeDescriptionAndShowButton(SkillTreeIconEntryLarge entry)
    {
        var skillResult = SkillsLogic.GetSkillOfType(entry.BuffType);

        skillTitle.text = skillResult.displayName;

        var skillColor = entry.DescriptionColor();
        // Forces full opacity so the title stays readable whatever alpha DescriptionColor returns.
        skillColor.a = 1f;
        skillTitle.color = skillColor;

        skillDescription.text = skillResult.description;

        ShowDescription();
        HideForDescriptionShowing();
        // The assign button appears only for the row that InitSkills marked available; tapping any
        // other row hides it.
        if (CurrentLevelAvailableForSelection == entry.ParentLevel)
        {
            ShowAssignButton();
        }
        else
        {
            HideAssignButton();
        }
    }

    public void CameraShake()
    {
        playTween.tweenGroup = cameraShakeTween;
        playTween.Play( true );
    }

    /// <summary>
    /// Locks input, hides the assign button and shakes the camera; the selection itself is not
    /// recorded here.
    /// </summary>
    public void Assign()
    {
        LockInput();
        HideAssignButton();
        CameraShake();
    }

    public IEnumerator TweenSkillsIn()
    {
        var isFinished = false;

        playTween.tweenGroup = skillsOnScreenTween;
        EventDelegate.Add(playTween.onFinished, () => { isFinished = true; }, true);
        playTween.Play( true );

        while (!isFinished) yield return null;
    }

    public void LockInput()
    {
        LockEntries ();
        attrib1Toggle.enabled = false;
        attrib2Toggle.enabled = false;
        attrib3Toggle.enabled = false;
        resetButton.enabled = false;
        assignButton.enabled = false;
    }

    public void UnlockInput()
    {
        UnlockEntries();
        attrib1Toggle.enabled = true;
        attrib2Toggle.enabled = true;
        attrib3Toggle.enabled = true;
        resetButton.enabled = true;
        assignButton.enabled = true;
    }

    public void HidePanelForPlayerRename(bool hide)
    {
        // Hide and show differ only by tween group, and both groups play forward.
        var tweenGroup = hide ? hidePanelForRenameTween : showPanelForRenameTween;

        PlayTweenHelper.PlayTweenGroup(playTween, tweenGroup, AnimationOrTween.Direction.Forward);
    }

    void LockEntries()
    {
        foreach (var level in skillLevel)
        {
            level.DoNotAllowClicks();
        }
    }

    void UnlockEntries()
    {
        foreach (var level in skillLevel)
        {
            level.AllowClicks();
        }
    }

    void ResetPanel()
    {
        ResetSkillLevels();
        ResetDescriptionArea();
    }

    void ResetSkillLevels()
    {
        for (var i = 0; i < skillLevel.Count; i++)
        {
            skillLevel[i].SetInactive();
        }
    }

    void ResetDescriptionArea()
    {
        HideDescription();
        HideNewSkillAvailable();
        HideTapForDescription();
    }

    void HideForDescriptionShowing()
    {
        HideNewSkillAvailable();
        HideSkillAssigned();
        HideTapForDescription();
    }

    /// <summary>
    /// Walks the rows beside the milestones. With milestones at levels 5, 10 and 15, player level
    /// 12, the first chosen and the second not, and four rows, row 0 is selected, row 1 available,
    /// row 2 inactive and row 3 hidden, so levelsInactive is 1.
    /// </summary>
    void InitSkills(PlayerAbilityId abilityId)
    {
        var mileStones = SkillsLogic.PlayerMileStonesForPlayer(Player, abilityId);
        var levelsInactive = 0;
        for (var i = 0; i < skillLevel.Count; i++)
        {
            if (i < mileStones.Count)
            {
                skillLevel[i].gameObject.SetActive(true);
                skillLevel[i].Init(Player, mileStones[i], abilityId);
                // A milestone above the player's current level in this ability stays locked.
                if (mileStones[i].level > Player.GetLevel(abilityId))
                {
                    skillLevel[i].SetInactive();
                    levelsInactive++;
                }
                else
                {
                    if (SkillsLogic.HasSkillSelectionForMilestone(Player, mileStones[i], abilityId))
                    {
                        skillLevel[i].SetSelected();
                        LevelThatHasBeenSelected = skillLevel[i];
                    }
                    else if (!HasLevelAvailableForSelection())
                    {
                        skillLevel[i].SetAvailable();
                        CurrentLevelAvailableForSelection = skillLevel[i];
                    }
                    else
                    {
                        skillLevel[i].SetInactive();
                        levelsInactive++;
                    }
                }
            }
            else
            {
                skillLevel[i].gameObject.SetActive(false);
            }
        }

        if (HasLevelAvailableForSelection())
        {
            ShowNewSkillAvailable();
        }
        else
        {
            ShowTapForDescriptionOrAllAssigned();
        }

        // Hidden rows are not counted in levelsInactive, so with fewer milestones than rows the
        // first test passes on its own.
        if (levelsInactive < skillLevel.Count && HasAtLeastOneLevelSelected())
        {
            ShowResetButton();
        }
    }

    bool HasLevelAvailableForSelection()
    {
        return CurrentLevelAvailableForSelection != null;
    }

    bool HasAtLeastOneLevelSelected()
    {
        // Returns false while any row is still available, so the reset button appears only when no
        // level is waiting to be chosen and one has been.
        return !HasLevelAvailableForSelection() && LevelThatHasBeenSelected != null;
    }

    void ShowTapForDescriptionOrAllAssigned()
    {
        if (hasJustAssignedASkill && !SkillsLogic.HasSkillSelectionLeft(Player))
        {
            ShowSkillAssigned();
        }
        else
        {
            ShowTapForDescription();
        }
    }

    /// <summary>
    /// The flag turns true and the button turns back on only when the tween finishes; until then
    /// the button cannot be pressed.
    /// </summary>
    void ShowAssignButton()
    {
        if (assignButtonShowing) return;

        assignButton.enabled = false;

        playTween.tweenGroup = assignButtonOnTween;
        EventDelegate.Add(playTween.onFinished, () => { assignButtonShowing = true; assignButton.enabled = true; }, true);
        playTween.Play ( true );
    }

    void HideAssignButton()
    {
        if (!assignButtonShowing) return;

        assignButton.enabled = false;

        playTween.tweenGroup = assignButtonOnTween;
        EventDelegate.Add(playTween.onFinished, () => { assignButtonShowing = false; assignButton.enabled = true; }, true);
        // Plays the same group as ShowAssignButton in reverse instead of a separate off group.
        playTween.Play ( false );
    }

    void ShowSkillAssigned()
    {
        if(!skillAssignedShowing)
        {
            skillAssignedShowing = true;

            // The banner has separate on and off groups that both play forward, unlike the
            // new-skill and tap hints, which reverse one group.
            playTween.tweenGroup = skillAssignedOnTween;
            playTween.Play( true );
        }
    }

    void HideSkillAssigned()
    {
        if(skillAssignedShowing)
        {
            skillAssignedShowing = false;

            playTween.tweenGroup = skillAssignedOffTween;
            playTween.Play( true );
        }
    }

    void ShowNewSkillAvailable()
    {
        if(!newSkillAvailableShowing)
        {
            newSkillAvailableShowing = true;

            playTween.tweenGroup = newSkillAvailableScaleTween;
            playTween.Play( true );
        }
    }

    void HideNewSkillAvailable()
    {
        if(newSkillAvailableShowing)
        {
            newSkillAvailableShowing = false;

            playTween.tweenGroup = newSkillAvailableScaleTween;
            playTween.Play( false );
        }
    }

    void ShowTapForDescription()
    {
        if(!tapForDescriptionShowing)
        {
            tapForDescriptionShowing = true;

            playTween.tweenGroup = tapForDescriptionTween;
            playTween.Play( true );
        }
    }

    void HideTapForDescription()
    {
        if(tapForDescriptionShowing)
        {
            tapForDescriptionShowing = false;

            playTween.tweenGroup = tapForDescriptionTween;
            playTween.Play( false );
        }
    }

    void ShowDescription()
    {
        if(!descriptionShowing)
        {
            descriptionShowing = true;

            playTween.tweenGroup = skillDescriptionSectionOnTween;
            playTween.Play( true );
        }
    }

    void HideDescription()
    {
        if(descriptionShowing)
        {
            descriptionShowing = false;

            playTween.tweenGroup = skillDescriptionSectionOffTween;
            playTween.Play( true );
        }
    }

    void ShowResetButton()
    {
        if(!resetButtonShowing)
        {
            // The flag is set at once, but the button is enabled again only when the tween's
            // one-shot onFinished fires.
            resetButton.enabled = false;

            resetButtonShowing = true;

            playTween.tweenGroup = resetButtonTween;
            EventDelegate.Add(playTween.onFinished, () => { resetButton.enabled = true; }, true);
            playTween.Play( true );

        }
    }

    void HideResetButton()
    {
        if(resetButtonShowing)
        {
            resetButton.enabled = false;

            resetButtonShowing = false;

            playTween.tweenGroup = resetButtonTween;
            EventDelegate.Add(playTween.onFinished, () => { resetButton.enabled = true; }, true);
            playTween.Play( false );
        }
    }

    /// <summary>
    /// Places the dot on the progress bar. mileStones[0] is read, so the list must not be empty.
    /// With milestones 10, 20, 30 and 40 and player level 8, the offset is -2 and the dot goes to
    /// the too-low marker. At level 50 with no available row, the offset 40 is clamped to the span
    /// 30 and gives marker 3.
    /// </summary>
    void InitProgressBar(PlayerAbilityId abilityId)
    {
        var mileStones = SkillsLogic.PlayerMileStonesForPlayer(Player, abilityId);

        var activeColor = GameColors.Instance.GetColorForBuffType(abilityId);
        bar.color = activeColor;
        dot.color = activeColor;
        // This sets the title colour for the ability; ChangeDescriptionAndShowButton later
        // replaces it with the entry's own colour.
        skillTitle.color = activeColor;

        for (var i = 0; i < 4; i++)
        {
            if (i < mileStones.Count)
            {
                levelLabels[i].gameObject.SetActive(true);
                levelLabels[i].text = mileStones[i].level.ToString();
                levelLabels[i].color = activeColor;
            }
            else
            {
                levelLabels[i].gameObject.SetActive(false);
            }
        }
            
        var playerAbility = Player.GetLevel(abilityId);
        var playerAbilityMultiplier = playerAbility - mileStones[0].level;
        var maxLevel = mileStones[mileStones.Count - 1].level - mileStones[0].level;

        if (playerAbilityMultiplier < 0)
        {
            dot.transform.position = tooLowLevelMarker.transform.position;
            return;
        }
            
        // An available row takes precedence, so the dot sits on that row's own dot rather than on
        // a snapped marker.
        if (CurrentLevelAvailableForSelection != null)
        {
            dot.transform.position = CurrentLevelAvailableForSelection.skillDot.transform.position;
        }
        else
        {
            playerAbilityMultiplier = Mathf.Clamp(playerAbilityMultiplier, 0, maxLevel);
            // Snaps the offset to a marker index. With span 30 and 4 markers the step is 30 / 3 =
            // 10, so offset 25 gives index 2 and offset 30 gives the last index 3. A zero span
            // gives index 0.
            playerAbilityMultiplier = maxLevel == 0 ? 0 : Mathf.Min(Mathf.FloorToInt((float)playerAbilityMultiplier / ((float)maxLevel / (markers.Count - 1))), markers.Count - 1);

            dot.transform.position = markers[playerAbilityMultiplier].transform.position;
        }
    }
        
    void InitToggleIcons(PlayerAbilityId abilityId)
    {
        // Any role other than Batter gets the pitching attributes.
        if (Player.role == PlayerRole.Batter)
        {
            SetBatterAttributeSprites(abilityId);
            return;
        }

        SetPitcherAttributeSprites(abilityId);
    }

    void SetBatterAttributeSprites(PlayerAbilityId abilityId)
    {
        attrib1Toggle.Init(Player, abilityId, PlayerAbilityId.BattingVision);
        attrib2Toggle.Init(Player, abilityId, PlayerAbilityId.BattingPower);
        attrib3Toggle.Init(Player, abilityId, PlayerAbilityId.BattingLuck);
    }

    void SetPitcherAttributeSprites(PlayerAbilityId abilityId)
    {
        attrib1Toggle.Init(Player, abilityId, PlayerAbilityId.PitchingFocus);
        attrib2Toggle.Init(Player, abilityId, PlayerAbilityId.PitchingSpeed);
        attrib3Toggle.Init(Player, abilityId, PlayerAbilityId.PitchingMojo);
    }
}
