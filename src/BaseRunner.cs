/*
 * Moves a runner sprite between bases using a list of reference tweens indexed by base number.
 * Init must supply that list first. Each tween's from transform marks its base, and its from/to
 * pair is the path to the next base. RunToNextBase copies that path into the runner's own tween,
 * waits for it to finish, then advances currentBase.
 */
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class BaseRunner : MonoBehaviour
{
    public enum Base
    {
        AtBat = 0,
        First = 1,
        Second = 2,
        Third = 3,
        Home = 4,
    }

    public PlayerCardTexture runnerTexture;
    public TweenTransform transformTween;

    private List<TweenTransform> tweenReferences;

    public Base currentBase { get; private set; }
    public long playerId { get; private set; }

    public void Init(List<TweenTransform> tweenReferences)
    {
        this.tweenReferences = tweenReferences;
    }

    public void SetBase(Base b)
    {
        TransformHelper.MoveToGlobal(GetBaseTransform(b), transform);
        currentBase = b;
    }

    public void SetPlayer(PlayerBase player)
    {
        playerId = player.id;
        runnerTexture.SetPlayer(player);
    }

    public IEnumerator RunToNextBase(float speed)
    {
        TweenTransform tween = GetRunTween(currentBase);
        transformTween.from = tween.from;
        transformTween.to = tween.to;
        transformTween.duration = speed;

        transformTween.ResetToBeginning();

        bool animationFinished = false;
        // Registered as one-shot, so the finish callback from one run doesn't stay attached for
        // the next.
        EventDelegate.Add(transformTween.onFinished, () => { animationFinished = true;}, true);
        transformTween.PlayForward();

        while(!animationFinished)
        {
            yield return null;
        }

        ++currentBase;
    }

    private Transform GetBaseTransform(Base b)
    {
        return GetRunTween(b).from;
    }

    private TweenTransform GetRunTween(Base b)
    {
        return tweenReferences[(int)b];
    }
}
