/*
 * Plays several tween groups on tweenTarget as one. Play moves each matching UITweener into a
 * single spare group number, plays that group through the required UIPlayTween and waits for it to
 * finish, then puts each tweener back into its original group. Play is a coroutine, so the groups
 * are restored only if it runs to the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPlayTween))]
public class UIMultiPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public List<int> tweenGroups;
    public bool includeChildren = true;


    [Serializable]
    private class TweenGroup
    {
        public UITweener tweener;
        public int tweenGroup;
    }

    List<TweenGroup> allTweens = new List<TweenGroup>();
    private UIPlayTween playTween;
    /// <summary>
    /// A group number meant to be used by no other tween, so playing it reaches only the tweeners
    /// moved into it.
    /// </summary>
    private int tweenGroupToUse = 9999999;


    private void Awake()
    {
        playTween = GetComponent<UIPlayTween>();

    }

    public IEnumerator Play(AnimationOrTween.Direction direction)
    {
        // After the first pass the matching tweeners already carry tweenGroupToUse, so later
        // passes add them again only if that number is itself in tweenGroups.
        for (int i = 0; i < tweenGroups.Count; i++)
        {
            UITweener[] allTweensOfGroup = null;
            if (includeChildren)
                allTweensOfGroup = tweenTarget.GetComponentsInChildren<UITweener>();
            else
                allTweensOfGroup = tweenTarget.GetComponents<UITweener>();
            for (int j = 0; j < allTweensOfGroup.Length; j++)
            {
                if (tweenGroups.Contains(allTweensOfGroup[j].tweenGroup))
                {
                    var tg = new TweenGroup();
                    tg.tweener = allTweensOfGroup[j];
                    tg.tweenGroup = allTweensOfGroup[j].tweenGroup;
                    allTweens.Add(tg);
                    allTweensOfGroup[j].tweenGroup = tweenGroupToUse;
                }
            }
        }

        // Waits for the combined group to finish before restoring the original group numbers.
        yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, tweenGroupToUse, direction));

        for (int i = 0; i < allTweens.Count; i++)
        {
            allTweens[i].tweener.tweenGroup = allTweens[i].tweenGroup;
        }
    }
}
