/*
 * Steal-second prompt shown before an arcade pitch. When the pitch result allows a steal, Init
 * computes the steal odds and shows the panel with the odds minus the runner's base-bandit buff. A
 * player with the base-stealing skill then sees a skill tween followed by the full odds. Clicking
 * the button while shown marks a steal attempt, and BeginPlay animates the panel out with a tween
 * chosen by whether the steal was activated. All animations share one UIPlayTween whose tweenGroup
 * is set just before each Play.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class BaseStealingPanel : BasePanel
{
    /// <summary>
    /// Init moves the state from Off to On, a click moves it from On to Activated, and BeginPlay
    /// moves any state back to Off.
    /// </summary>
    private enum State { Off, On, Activated }

    public UIPlayTween playTween;
    public UIButton stealBaseButton;

    [Header("Labels")]
    public UILabel oddsPercentage;
    public UILabel odds;
    public UILabel oddsEcho;
    public UISprite oddsColorSprite;

    public int greenColorTint;
    public int yellowColorTint;
    public int redColorTint;

    public int introTweenGroup;
    public int stealingActivatedGroup;
    public int animateOutFullGroup;
    public int animateOutActivatedGroup;

    public float yellowThreshold;
    public float redThreshold;

    public int skillTweenGroup = 910;
    public int skillOddsTweenGroup = 911;

    private State state;
    private Probability stealProbability;

    /// <summary>
    /// Set to true only by a click while On.
    /// </summary>
    public bool attemptSteal2b { get; private set; }
    public bool attemptSteal3b
    {
        get
        {
            return false;
        }
    }

    public static BaseStealingPanel Create()
    {
        return PanelHelper.Create<BaseStealingPanel>("BaseStealingPanel", UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public void Init(PrepareArcadePitchResult result)
    {
        // Attached even when no steal is possible; HandleClick ignores clicks unless the state is
        // On, and OnDestroy removes the handler.
        EventDelegate.Add(stealBaseButton.onClick, HandleClick);
        if (result.CanStealSecond)
        {
            DetermineProbabiliyToSteal2nd(result);
            TransitionOn();
            SetProcs(result);
        }
    }

    public void BeginPlay()
    {
        TransitionOff();
    }

    private void HandleClick()
    {
        if (state == State.On)
        {
            TransitionActivated();
        }
    }

    private void SetProcs(PrepareArcadePitchResult result)
    {
        if (SkillsLogic.HasBaseStealingSkill())
        {
            StartCoroutine(SkilledBaseStealer());
        }
    }

    private void TransitionOn()
    {
        state = State.On;
        SetPercentage();
        PlayTween(introTweenGroup, AnimationOrTween.Direction.Forward);
        // The color is picked from the pre-buff odds, the same value shown in the percentage
        // label.
        PlayTween(GetColorGroup(stealProbability.PreBuffValue), AnimationOrTween.Direction.Forward);
    }

    private void SetPercentage()
    {
        oddsPercentage.text = MathHelper.GetStringForPercentage(stealProbability.PreBuffValue * 100);
    }

    private void TransitionActivated()
    {
        state = State.Activated;
        stealBaseButton.isEnabled = false;
        PlayTween(stealingActivatedGroup, AnimationOrTween.Direction.Forward);
        attemptSteal2b = true;
    }

    private void TransitionOff()
    {
        int resultTween = -1;
        switch (state)
        {
            case State.Off:
                // Nothing was shown, so no exit tween plays.
                return;
            case State.On:
                resultTween = animateOutFullGroup;
                break;
            case State.Activated:
                resultTween = animateOutActivatedGroup;
                break;
            default:
                break;
        }
        state = State.Off;
        PlayTween(resultTween, AnimationOrTween.Direction.Forward);
    }

    private int GetColorGroup(float probability)
    {
        // Assumes redThreshold is below yellowThreshold; with 0.3 and 0.6, a value of 0.2 is red,
        // 0.45 is yellow and 0.75 is green.
        if (probability < redThreshold) return redColorTint;
        if (probability < yellowThreshold) return yellowColorTint;
        return greenColorTint;
    }

    private void SetAndPlayOdds()
    {
        // The post-buff value is the raw chance from the result, so this step raises the displayed
        // odds by the buff and may switch the color.
        var odd = stealProbability.PostBuffValue;
        var oddPercent = MathHelper.GetStringForPercentage(odd * 100);
        odds.text = oddPercent;
        oddsEcho.text = oddPercent;

        PlayTween(GetColorGroup(odd), AnimationOrTween.Direction.Forward);
    }

    private void DetermineProbabiliyToSteal2nd(PrepareArcadePitchResult result)
    {
        var decimalChance = (float)result.chanceToStealSecond.Value;
        // The property is evaluated once here, so the buff of the player on first base is read at
        // Init time.
        stealProbability = new Probability(decimalChance, GetBaseBanditValue);
    }

    private void PlayTween(int tweenGroup, AnimationOrTween.Direction direction)
    {
        playTween.tweenGroup = tweenGroup;
        playTween.Play(direction == AnimationOrTween.Direction.Forward);
    }

    private void PlaySkillOdds()
    {
        playTween.tweenGroup = skillOddsTweenGroup;
        playTween.Play(true);
    }

    private IEnumerator SkilledBaseStealer()
    {
        yield return StartCoroutine(PlaySkillTween());
        SetAndPlayOdds();
        PlayTween(skillOddsTweenGroup, AnimationOrTween.Direction.Forward);
    }

    private IEnumerator PlaySkillTween()
    {
        // Plays the intro group, then the skill group, and waits only for the onFinished raised
        // after the second Play.
        bool isTweening = true;
        playTween.tweenGroup = introTweenGroup;
        playTween.Play(true);
        playTween.tweenGroup = skillTweenGroup;
        EventDelegate.Add(playTween.onFinished, () => { isTweening = false; });
        playTween.Play(true);
        while (isTweening)
        {
            yield return null;
        }
    }

    private float GetBaseBanditValue
    {
        get { return SkillsLogic.GetPlayerBuffValue(RosterLogic.GetPlayerById(PlayLogic.Inning.onFirst.playerId), BuffEffectType.BaseBandit); }
    }

    private void OnDestroy()
    {
        if (stealBaseButton != null)
        {
            EventDelegate.Remove(stealBaseButton.onClick, HandleClick);
        }
    }

    public class Probability
    {
        private float stealChance;
        private float buffValue;

        public Probability(float stealChance, float buffValue)
        {
            this.stealChance = stealChance;
            this.buffValue = buffValue;
        }

        /// <summary>
        /// With stealChance 0.7 and buffValue 0.1, PreBuffValue is 0.6 and PostBuffValue is 0.7.
        /// </summary>
        public float PreBuffValue { get { return stealChance - buffValue; } }
        public float PostBuffValue { get { return stealChance; } }
    }
}
