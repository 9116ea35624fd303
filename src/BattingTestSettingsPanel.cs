/*
 * Builds the Batting Test settings panel: Create instantiates it and immediately runs Init, which
 * registers one row per tunable value in settingsList, including four rows for each pitch type,
 * and then lays out the grid. Load turns a BattingTestModel into JSON for settingsList to read,
 * and Save does the reverse, so the dotted ids passed to the Add calls are the keys those two
 * methods move values through. Preset buttons are wired in Start, and a click raises OnLoadPreset
 * or OnSavePreset with a 1-based preset number, depending on how long the press lasted.
 */
using System;
using Prime31;
using UnityEngine;

/// <summary>
/// The settings panel view for Batting Test.
/// </summary>
public class BattingTestSettingsPanel : BasePanel
{
    /// <summary>
    /// Init calls Reposition on this grid only after every row has been added, so the layout
    /// includes all of them.
    /// </summary>
    public UIGrid grid;
    public UIButton buttonCancel;
    public UIButton buttonReset;
    public UIButton buttonResetPresets;
    public UIButton buttonOk;
    /// <summary>
    /// The position of a button in this array sets its preset number: element 0 reports preset 1,
    /// element 1 reports preset 2, and so on.
    /// </summary>
    public UIButton[] presets;
    public SettingsList settingsList;

    public AudioClip loadPresetAudio;
    public AudioClip savePresetAudio;

    /// <summary>
    /// Both events start as empty delegates, so Invoke works even when nobody has subscribed, and
    /// each receives the 1-based preset number.
    /// </summary>
    public Action<int> OnLoadPreset = delegate { };
    public Action<int> OnSavePreset = delegate { };

    /// <summary>
    /// Init runs before the panel is returned, so the settings rows exist as soon as Create
    /// returns.
    /// </summary>
    public static BattingTestSettingsPanel Create()
    {
        var panel = PanelHelper.Create<BattingTestSettingsPanel>("BattingTestSettingsPanel", UIRoot.Scaling.ConstrainedOnMobiles);
        panel.Init();
        return panel;
    }

    /// <summary>
    /// Only the four action buttons are attached here, while the preset buttons are handled through
    /// Start instead; each call builds a new listener.
    /// </summary>
    public ClickListener CreateClickListener()
    {
        ClickListener listener = new ClickListener();
        listener.Attach(buttonCancel);
        listener.Attach(buttonReset);
        listener.Attach(buttonResetPresets);
        listener.Attach(buttonOk);
        return listener;
    }

    private void Start()
    {
        for (int i = 0; i < presets.Length; ++i)
        {
            UIEventListener.Get(presets[i].gameObject).onClick += OnClickPreset;
        }
    }

    private void OnClickPreset(GameObject go)
    {
        // IndexOf returns -1 for a button that is not in presets, so such a button reports preset
        // 0; a match at index 2 reports preset 3.
        int presetIndex = Array.IndexOf(presets, go.GetComponent<UIButton>()) + 1;

        // NGUI doesn't have a long-press event, so we'll have to detect it manually.
        float pressDuration = RealTime.time - UICamera.currentTouch.pressTime;
        // A press of exactly one second or longer counts as a save: a 0.4 s press loads the preset
        // and a 1.2 s press saves it.
        if (pressDuration < 1.0f)
        {
            // Short press -> Load preset.
            OnLoadPreset.Invoke(presetIndex);

            // The matching sound plays only if a clip has been assigned, and it plays after the
            // event has been raised.
            if (loadPresetAudio != null)
            {
                NGUITools.PlaySound(loadPresetAudio);
            }
        }
        else
        {
            // Long press -> Save preset.
            OnSavePreset.Invoke(presetIndex);

            if (savePresetAudio != null)
            {
                NGUITools.PlaySound(savePresetAudio);
            }
        }
    }

    /// <summary>
    /// Rows are added in call order, so the order of these calls is the order a user sees in the
    /// panel.
    /// </summary>
    private void Init()
    {
        var settings = settingsList;

        settings.AddRange("pitcherModel.strikeProbability", "Strike Chance", "The probability of throwing a strike.");
        settings.AddRange("pitchParameters.strikeZoneScale", "Strike Zone Scale", "The scale of the strike zone.");
        settings.AddRange("pitchParameters.strikeZoneExclusion", "Strike Zone Exclusion", "The size of the strike exclusion zone.");
        // The per-pitch-type rows are inserted here, between the strike zone rows and the pitch
        // target distance row.
        AddPitchTypeParameters();
        settings.AddRange("pitchParameters.pitchTargetDistance", "Pitch Target Distance", "The distance when the pitch target becomes visible.");
        settings.AddRangeRange("pitchParameters.pitchContactDistance", "Pitch Contact Distance", "The distance range for a valid swing.");
        settings.AddFloat("pitchParameters.minPostContactTime", "Min Post Contact Delay", "The minimum time between the end of the contact window and the end of the pitch.");
        settings.AddBool("pitchParameters.delayCatchWhileBallVisible", "Delay Catch While Ball Visible?", "Should the end of pitch be delayed until the ball is no longer visible?");

        // This row passes its own range and an empty format string, unlike the shorter AddRange
        // calls above.
        settings.AddRange("pitchParameters.breakMagnitudeScale", "Break Magnitude Scale", "Modifies the degree of curve in the pitch trajectory.", new Range(0, 11), string.Empty);

        settings.AddChoice("aimParameters.aimMode", "Aim Mode", new string[] { "Auto", "Relative", "Absolute" }, "The control mode for the aim cursor.");
        settings.AddChoice("aimParameters.aimLock", "Aim Lock", new string[] { "None", "X", "Y" }, "The axis that automatically follows the pitch.");
        settings.AddFloat("aimParameters.aimSpeed", "Aim Speed", "The maximum speed of the aim cursor. (Relative mode only)");
        settings.AddInt("aimParameters.aimCursorInnerRadius", "Aim Cursor Inner Radius", "The inner radius of the aim cursor (pixels).");
        settings.AddInt("aimParameters.aimCursorOuterRadius", "Aim Cursor Outer Radius", "The outer radius of the aim cursor (pixels).");
        settings.AddFloatRange("aimParameters.contactFalloffRadius", "Contact Falloff Radius", "The contact falloff radius (pixels).");
        settings.AddRangeRange("aimParameters.contactFalloffValue", "Contact Falloff Value", "The contact falloff value.");

        settings.AddRangeRange("ballParameters.ballMargin", "Ball Margin", "The distance from the strike zone for a ball.");
        settings.AddRange("ballParameters.missProbabilityAbove", "Ball Miss Probability - Above", "The probability that batter will miss a pitch thrown above the strike zone.");
        settings.AddRange("ballParameters.missProbabilityBelow", "Ball Miss Probability - Below", "The probability that batter will miss a pitch thrown below the strike zone.");
        settings.AddRange("ballParameters.missProbabilityInside", "Ball Miss Probability - Inside", "The probability that batter will miss a pitch thrown inside.");
        settings.AddRange("ballParameters.missProbabilityOutside", "Ball Miss Probability - Ouside", "The probability that batter will miss a pitch thrown outside.");
        settings.AddRange("ballParameters.powerModifierAbove", "Ball Power Modifier - Above", "The power modifier when batter makes contact with a pitch thrown above the strike zone.");
        settings.AddRange("ballParameters.powerModifierBelow", "Ball Power Modifier - Below", "The power modifier when batter makes contact with a pitch thrown below the strike zone.");
        settings.AddRange("ballParameters.powerModifierInside", "Ball Power Modifier - Inside", "The power modifier when batter makes contact with a pitch thrown inside.");
        settings.AddRange("ballParameters.powerModifierOutside", "Ball Power Modifier - Outside", "The power modifier when batter makes contact with a pitch thrown outside.");

        settings.AddFloat("hitParameters.baseSpeed", "Hit Speed", "The base hit speed (mph).");
        settings.AddFloatRange("hitParameters.azimuthRange", "Hit Azimuth Range", "The left-right range for hits (degrees)");
        settings.AddFloatRange("hitParameters.elevationRange", "Hit Elevation Range", "The up-down range for hits (degrees)");

        settings.AddFloat("uiParameters.contactResultDelay", "Result Delay - Contact", "The amount of time to keep the strike zone on screen after batter makes contact.");
        settings.AddFloat("uiParameters.missResultDelay", "Result Delay - Miss", "The amount of time to keep the strike zone on screen after batter swings and misses");
        settings.AddFloat("uiParameters.takeResultDelay", "Result Delay - Take", "The amount of time to keep the strike zone on screen after batter takes a pitch.");
        settings.AddFloat("uiParameters.contactOutcomeDelay", "Contact Outcome Delay", "The amount of additional time to wait when batter makes contact.");
        settings.AddBool("uiParameters.waitForIdle", "Wait For Idle?", "Should UI pause while batter and pitcher return to idle?");

        // This has to stay last, so the grid is positioned after every row has been added.
        this.grid.Reposition();
    }

    /// <summary>
    /// Walks BattingTestModel.allPitchTypes in its own order, so the pitch types appear in that
    /// order in the panel.
    /// </summary>
    private void AddPitchTypeParameters()
    {
        foreach (var pitchType in BattingTestModel.allPitchTypes)
        {
            AddPitchTypeParameters(pitchType);
        }
    }

    private void AddPitchTypeParameters(PitchType pitchType)
    {
        // For a pitch type that prints as X, the ids become "pitchTypes.X.weight" and so on, and
        // the titles become "X/Weight", "X/Speed/Mean" and so on.
        var prefix = "pitchTypes." + pitchType.ToString() + ".";
        var title = pitchType.ToString() + "/";
        var settings = settingsList;

        settings.AddRange(prefix + "weight", title + "Weight", "The weighted probability of throwing this pitch type.");
        // The mean and the range rows share the same absolutePitchSpeedRange bounds, so both are
        // limited to the same span of speeds.
        settings.AddRange(prefix + "speedMean", title + "Speed/Mean", "The mean pitch speed (mph).", BattingTestModel.PitchTypeParameters.absolutePitchSpeedRange, "F1");
        settings.AddFloat(prefix + "speedStdDev", title + "Speed/StdDev", "The standard deviation of pitch speed (mph).",        1.0f, "F0");
        settings.AddRangeRange(prefix + "speedRange", title + "Speed/Range", "The pitch speed (mph).", BattingTestModel.PitchTypeParameters.absolutePitchSpeedRange, "F1");
    }

    public void Load(BattingTestModel m)
    {
        // The whole model is encoded, so any model field whose path matches a registered id fills
        // that row.
        var json = Json.encode(m);
        settingsList.LoadFromJson(json);
    }

    public BattingTestModel Save()
    {
        // Save returns a new model decoded from the rows' JSON, not the instance that was given to
        // Load.
        var json = settingsList.SaveToJson();
        return Json.decode<BattingTestModel>(json, null);
    }
}
