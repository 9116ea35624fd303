using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for any simulation outcome display
/// </summary>
public class SimulationOutcome : MonoBehaviour
{
    /// <summary>
    /// Represents a unity tweener that has a duration or a delay that is affected by
    /// user preferences.  Will be used to dynamically adjust the duration and subsequently
    /// adjust the speed of the animation.
    /// </summary>
    [Serializable]
    public class DynamicSpeedTween
    {
        public UITweener tween;
        /// <summary>
        /// The speed of the animation.  In most cases this will just be the duration
        /// </summary>
        public float baseSpeed;
        /// <summary>
        /// Start delay before scaling, kept so repeated speed changes work from the original value.
        /// </summary>
        public float baseDelay;
    }

    public int tweenGroup = 0;
    /// <summary>
    /// Nothing in this class reads the flag; it is for callers to check.
    /// </summary>
    public bool blockSimFlowUntilFinished = false;       //Allows preventing advancing to next outcome

    private UIPlayTween playTween;
    private bool isPlaying = false;

    public List<DynamicSpeedTween> allDynamicTweens = new List<DynamicSpeedTween>();

    /// <summary>
    /// Will instantiate a prefab and seek out a class within that object that
    /// derives from SimulationOutcome and return it.
    /// </summary>
    public static SimulationOutcome CreateFromPrefab(GameObject prefab, GameObject parent)
    {
        if (prefab == null)
        {
            return null;
        }

        // The parent is assigned after instantiation, so the local transform is reset to sit at
        // the parent's origin with no scale change.
        var go = Instantiate(prefab) as GameObject;
        if (go == null)
        {
            return null;
        }

        if (parent != null)
        {
            // configure prefab parenting
            var xf = go.transform;
            xf.parent = parent.transform;
            xf.localPosition = Vector3.zero;
            xf.localRotation = Quaternion.identity;
            xf.localScale = Vector3.one;
            // Only the root object takes the parent's layer; children keep the prefab's layers.
            go.layer = parent.layer;
        }

        var outcome = go.GetComponent<SimulationOutcome>();
        if (outcome != null)
        {
            outcome.CollectTweens(go);
            outcome.SetSpeed();
            return outcome;
        }

        // A prefab without a SimulationOutcome is destroyed instead of being left in the scene.
        Destroy(go);
        return null;
    }

    /// <summary>
    /// Finds all UITweeners and stores them in a list.
    /// </summary>
    private void CollectTweens(GameObject go)
    {
        // Searches this component's own object, so the go argument is not used.
        UITweener[] tweens = gameObject.GetComponentsInChildren<UITweener>();

        foreach (UITweener tween in tweens)
        {
            DynamicSpeedTween newTween = new DynamicSpeedTween();
            newTween.tween = tween;
            newTween.baseSpeed = tween.duration;
            newTween.baseDelay = tween.delay;
            allDynamicTweens.Add(newTween);
        }
    }

    /// <summary>
    /// Sets the animation speed based on user's preferences
    /// </summary>
    private void SetSpeed()
    {
        // Scales from the stored base values, so calling this again does not compound. With a
        // multiplier of 0.5, a 1 s tween with a 0.2 s delay becomes 0.5 s and 0.1 s.
        float multiplier = ApplicationLogic.OutcomeMultiplier;

        foreach (DynamicSpeedTween tween in allDynamicTweens)
        {
            tween.tween.duration = tween.baseSpeed * multiplier;
            tween.tween.delay = tween.baseDelay * multiplier;
        }
    }

    /// <summary>
    /// Will play the animation defined by tweenGroup but deletes itself when complete
    /// </summary>
    public void Play()
    {
        // Each call adds a new UIPlayTween component, and both play methods destroy the object
        // when it finishes.
        SetupPlayTween();
        EventDelegate.Add(playTween.onFinished, OnPlayComplete);
        playTween.Play(true);
    }

    private void OnPlayComplete()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Will play the animation defined by tweenGroup.  Can wait until completion
    /// to proceed from caller's side.
    /// </summary>
    public IEnumerator PlayAndWait()
    {
        SetupPlayTween();
        EventDelegate.Add(playTween.onFinished, OnPlayAndWaitComplete);

        isPlaying = true;
        playTween.Play(true);

        // If the group has no tweens and onFinished never fires, this loop never ends.
        while (isPlaying)
        {
            yield return null;
        }
    }

    private void OnPlayAndWaitComplete()
    {
        isPlaying = false;
        Destroy(gameObject);
    }

    /// <summary>
    /// Creates a UIPlayTween component for playing the tweens.
    /// Tweens are described by Tween Groups.  If no Tweens exist for that group it will no-op.
    /// </summary>
    private void SetupPlayTween()
    {
        playTween = gameObject.AddComponent<UIPlayTween>();
        playTween.tweenGroup = tweenGroup;
        playTween.tweenTarget = gameObject;
        playTween.includeChildren = true;
        // The OnActivate trigger keeps the component from reacting to clicks or hovers; playback
        // only starts from the Play calls.
        playTween.trigger = AnimationOrTween.Trigger.OnActivate;
    }

}
