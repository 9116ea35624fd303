/*
 * Shows the batter–pitcher matchup between pitches: names, photos, stats, and skill entries for
 * each side, with colliders that open and close skill tooltips. SetPitcherHandedness picks the
 * right- or left-handed pitcher layout and stores that layout's widgets in private fields, which
 * later methods write to. A Visible/Hidden state drives fading. PlayIntro fills everything,
 * PrepareForBatting fades the panel out, and PrepareForNextPitch refreshes the stats and fades it
 * back in. After a hit, ShowPostHit spawns staggered proc effects and waits until a counter of
 * them reaches zero before calling back.
 */
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGameMatchupPanel : BasePanel
{
    public enum State
    {
        Visible,
        Hidden
    }

    public GameObject tooltipEntry;

    [Header("Colliders")]
    public GameObject batterTooltipOpen;
    public GameObject batterTooltipClose;
    public GameObject pitcherLHTooltipOpen;
    public GameObject pitcherLHTooltipClose;
    public GameObject pitcherRHTooltipOpen;
    public GameObject pitcherRHTooltipClose;

    [Header("Batter")]
    public GameObject mlbPlayerSection;
    public VisibilityTweener batterTooltip;
    public UILabel batterName;
    public UILabel battingAVG;
    public UILabel hits;
    public UILabel atBat;
    public PlayerCardTexture batterMugShot;

    [Header("PitcherLH")]
    public GameObject leftHanderSection;
    public PlayerCardTexture pitcherLHMugShot;
    public VisibilityTweener pitcherLHTooltip;
    public UILabel pitcherNameLH;
    public UILabel pitchesLH;
    public UILabel strikeoutsLH;

    [Header("PitcherRH")]
    public GameObject rightHanderSection;
    public PlayerCardTexture pitcherRHMugShot;
    public VisibilityTweener pitcherRHTooltip;
    public UILabel pitcherNameRH;
    public UILabel pitchesRH;
    public UILabel strikeoutsRH;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int introTweenGroup = 901;
    public int fadeTweenGroup = 904;
    public int successfulOutcomeTweenGroup = 905;

    [Header("Table References")]
    public UITable batterTable;
    public UITable batterProcsTable;
    public UITable pitcherTableRHBatter;
    public UITable pitcherProcsTableRHBatter;
    public UITable pitcherTableLHBatter;
    public UITable pitcherProcsTableLHBatter;

    [Header("Procs")]
    public GameObject battingSkillPrefab;
    public GameObject battingSkillLocator;
    public Transform StartPointLocator;
    public Transform EndPointLocator;

    /// <summary>
    /// Counts proc effects started but not yet finished. ShowPostHit adds to it and PlayProc
    /// subtracts.
    /// </summary>
    int totalProcs = 0;
    /// <summary>
    /// This field and the five below are set by SetPitcherHandedness to either the RH or the LH
    /// widgets. They stay null until then.
    /// </summary>
    UILabel pitcherName;
    UILabel pitchesThrown;
    UILabel strikeouts;
    VisibilityTweener pitcherTooltip;
    UITable pitcherTable;
    UITable pitcherProcsTable;
    GameTeam fieldingTeam;
    Baseball.DAO.Game.Pitcher pitcher;
    GamePlayer pitcherPlayer;
    GamePlayer batter;
    /// <summary>
    /// Defaults to Visible, the enum's first value.
    /// </summary>
    State state;
    /// <summary>
    /// Kept so the skill setup can detach colliders. It is null until CreateClicklistener runs, so
    /// that must precede PlayIntro.
    /// </summary>
    ClickListener c;

    public static InGameMatchupPanel Create()
    {
        return PanelHelper.Create<InGameMatchupPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public ClickListener CreateClicklistener()
    {
        // All six colliders are attached. A side with no skills later has its open collider
        // detached, so its tooltip can't be opened.
        c = new ClickListener();
        c.Attach(batterTooltipOpen);
        c.Attach(pitcherLHTooltipOpen);
        c.Attach(pitcherRHTooltipOpen);
        c.Attach(batterTooltipClose);
        c.Attach(pitcherLHTooltipClose);
        c.Attach(pitcherRHTooltipClose);
        return c;
    }

    public void PlayIntro()
    {
        // Init runs before the intro so the widgets are filled when the panel appears.
        Init();
        PlayTween(introTweenGroup);
        state = State.Visible;
    }

    public void PrepareForBatting()
    {
        // The guard makes repeat calls do nothing, so the fade-out never replays.
        if (state == State.Hidden) return;
        PlayTween(fadeTweenGroup);
        state = State.Hidden;
    }

    public void PrepareForNextPitch()
    {
        // Sets state to Visible, so a later PrepareForBatting fades the panel out again.
        if (state == State.Visible) return;
        Refresh();
        // The reverse fade runs as a coroutine. state becomes Visible at once, not when the fade
        // ends.
        StartCoroutine(PlayTweenInReverse(fadeTweenGroup));
        state = State.Visible;
    }

    public IEnumerator ShowPostHitBatterData()
    {
        yield return StartCoroutine(PlayTweenAndWait(successfulOutcomeTweenGroup));
    }

    public IEnumerator ShowPostHit(List<BuffEffectResult> procs, System.Action OnFinished)
    {
        // Procs are counted before any start. For example, three procs make totalProcs 3, and the
        // loop below waits until each PlayProc has subtracted 1. With null procs nothing is added
        // or spawned.
        if (procs != null) totalProcs += procs.Count;
        if (procs != null) StartCoroutine(ShowBattingProcs(procs));

        while (totalProcs != 0) yield return null;

        // Runs only once every counted proc has finished.
        OnFinished();
    }

    IEnumerator ShowBattingProcs(List<BuffEffectResult> procs)
    {
        // Procs start without waiting for each other, staggered 0.25 s apart. Four procs therefore
        // start at 0, 0.25, 0.5 and 0.75 s.
        foreach (var proc in procs)
        {
            StartCoroutine(PlayProc(proc));
            yield return new WaitForSeconds(0.25f); // Delay time to prevent overlap with other procs
        }
    }

    IEnumerator PlayProc(BuffEffectResult proc)
    {
        GameObject go = NGUITools.AddChild(battingSkillLocator, battingSkillPrefab);

        SkillProcDynamicMovement skillProc = go.GetComponent<SkillProcDynamicMovement>();
        if (skillProc != null)
        {
            // Unlike the header panel, start and end come from this panel's own locators.
            skillProc.SetStartAndEndPoint(StartPointLocator, EndPointLocator);
            yield return StartCoroutine(skillProc.ShowProc(proc));
            // The decrement comes after ShowProc completes, so ShowPostHit waits for the whole
            // animation.
            totalProcs -= 1;
        }
    }

    public void ShowBatterTooltip()
    {
        batterTooltip.Show();
    }

    public void HideBatterTooltip()
    {
        batterTooltip.Hide();
    }

    public void ShowPitcherTooltip()
    {
        // pitcherTooltip stays null until SetPitcherHandedness has run through PlayIntro.
        pitcherTooltip.Show();
    }

    public void HidePitcherTooltip()
    {
        pitcherTooltip.Hide();
    }

    void Init()
    {
        // SetMatchup must run first because every later step reads the captured players.
        // SetPitcherHandedness must precede the pitcher steps, which write to the widgets it
        // selects.
        SetMatchup();
        SetPitcherHandedness();
        SetPitcherData();
        SetPitcherSkills();
        SetBatterData();
        SetBatterSkills();
    }

    void Refresh()
    {
        // Only the counters change here. Names, photos, handedness and skill entries keep what the
        // last PlayIntro set.
        UpdatePitcherData();
        UpdateBatterData();
    }

    void SetMatchup()
    {
        // Captured once per Init. Refresh reuses these players rather than reading the current
        // ones again.
        fieldingTeam = GameLogic.FieldingTeam;
        pitcher = fieldingTeam.pitcher;
        pitcherPlayer = fieldingTeam.CurrentPitcher;
        batter = GameLogic.BattingTeam.CurrentBatter;
    }

    void SetPitcherHandedness()
    {
        // True shows the right-hander section and routes every pitcher widget to its RH set. False
        // does the same with the LH set.
        var batterBattingRightHanded = RosterLogic.IsBatterBattingRightHanded(batter, pitcherPlayer);

        rightHanderSection.gameObject.SetActive(batterBattingRightHanded);
        leftHanderSection.gameObject.SetActive(!batterBattingRightHanded);

        pitcherName = batterBattingRightHanded ? pitcherNameRH : pitcherNameLH;
        pitchesThrown = batterBattingRightHanded ? pitchesRH : pitchesLH;
        strikeouts = batterBattingRightHanded ? strikeoutsRH : strikeoutsLH;
        pitcherTooltip = batterBattingRightHanded ? pitcherRHTooltip : pitcherLHTooltip;

        pitcherTable = batterBattingRightHanded ? pitcherTableRHBatter : pitcherTableLHBatter;
        pitcherProcsTable = batterBattingRightHanded ? pitcherProcsTableRHBatter : pitcherProcsTableLHBatter;

        if (batterBattingRightHanded)
        {
            pitcherRHMugShot.SetPlayer(pitcherPlayer);
        }
        else
        {
            pitcherLHMugShot.SetPlayer(pitcherPlayer);
        }
    }

    void SetPitcherData()
    {
        pitcherName.text = pitcherPlayer.PlayerName;
        UpdatePitcherData();
    }

    void SetPitcherSkills()
    {
        bool hasSkill = false;

        var skillEffects =
            SkillsLogic.AllInGameBuffsForPlayerOnTeam(GameLogic.FieldingTeam,
                                                      GameLogic.FieldingTeam.CurrentPitcher.id,
                                                      PlayerRole.Pitcher);

        // Each buff adds two entries: one with its description to the tooltip table, and one
        // without to the procs table.
        foreach (var skillEffect in skillEffects)
        {
            CreateSkillEntry(pitcherTable).Init(skillEffect);
            CreateSkillEntry(pitcherProcsTable).InitWithoutDescription(skillEffect);
            hasSkill = true;
        }

        if (!hasSkill)
        {
            // With no pitcher skills, both pitcher open colliders are detached, whichever layout
            // is showing.
            c.Detach(pitcherLHTooltipOpen);
            c.Detach(pitcherRHTooltipOpen);
        }
    }

    void UpdatePitcherData()
    {
        // Pitch count comes from the fielding team's pitcher record, while strikeouts come from
        // the player's pitching stats.
        pitchesThrown.text = pitcher.pitchesThrown.ToString();
        strikeouts.text = pitcherPlayer.pitchingStats.strikeOuts.ToString();
    }

    void SetBatterData()
    {
        batterName.text = batter.PlayerName;
        batterMugShot.SetPlayer(batter);

        // The MLB section is shown only for players of type MLB.
        mlbPlayerSection.SetActive(batter.playerType == PlayerType.MLB);

        UpdateBatterData();
    }

    void SetBatterSkills()
    {
        bool hasSkill = false;

        var skillEffects =
            SkillsLogic.AllInGameBuffsForPlayerOnTeam(GameLogic.BattingTeam,
                                                      GameLogic.BattingTeam.CurrentBatter.id,
                                                      PlayerRole.Batter);

        foreach (var skillEffect in skillEffects)
        {
            CreateSkillEntry(batterTable).Init(skillEffect);
            CreateSkillEntry(batterProcsTable).InitWithoutDescription(skillEffect);
            hasSkill = true;
        }

        if (!hasSkill)
        {
            c.Detach(batterTooltipOpen);
        }
    }

    void UpdateBatterData()
    {
        // The average is computed from the batter's stats and then formatted for display.
        battingAVG.text = PlayerLogic.FormatBattingAverage(PlayerLogic.GetBattingAverage(batter));
        hits.text = batter.battingStats.hits.ToString();
        atBat.text = batter.battingStats.atBats.ToString();
    }

    void PlayTween(int tweenGroup)
    {
        playTween.tweenGroup = tweenGroup;
        playTween.Play(true);
    }

    IEnumerator PlayTweenAndWait(int tweenGroup)
    {
        // A local flag cleared by the onFinished callback lets the coroutine yield frame by frame
        // until the group finishes.
        bool isTweening = true;
        playTween.tweenGroup = tweenGroup;
        EventDelegate.Add(playTween.onFinished, () => { isTweening = false; });
        playTween.Play(true);
        while (isTweening)
        {
            yield return null;
        }
    }

    IEnumerator PlayTweenInReverse(int tweenGroup)
    {
        // Works like PlayTweenAndWait, but plays the group in reverse, which undoes the fade-out.
        bool isTweening = true;
        playTween.tweenGroup = tweenGroup;
        EventDelegate.Add(playTween.onFinished, () => { isTweening = false; });
        playTween.Play(false);
        while (isTweening)
        {
            yield return null;
        }
    }

    SkillIconWithDescriptionEntry CreateSkillEntry(UITable table)
    {
        // Each entry is instantiated from tooltipEntry as a child of the given table.
        var entry = NGUITools.AddChild(table.gameObject, tooltipEntry);
        var entryView = entry.GetComponent<SkillIconWithDescriptionEntry>();
        return entryView;
    }
}
