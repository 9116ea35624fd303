/*
 * VIP level display with a progress bar. SetData fills the level label, progress label and bar
 * from VIPLogic on Start and on Refresh. The coroutines only animate the bar upward.
 * AnimateToFullProgress fills the bar to 1 and then shows the given level at zero points, so a
 * caller can follow it with AnimateToCurrentProgress.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;

public class VIPProgressEntry : MonoBehaviour
{
    [Header("Labels")]
    public UILabel vipLevel;
    public UILabel progress;

    [Header("ProgressBar")]
    public UIProgressBar progressBar;
    public float animationSpeed = 1f;

    private void Start()
    {
        SetData();
    }

    public void Refresh()
    {
        SetData();
    }

    public IEnumerator AnimateToFullProgress(int level)
    {
        yield return StartCoroutine(AnimateFromTo(progressBar.value, 1));
        SetTempValues(level);
    }

    public IEnumerator AnimateToCurrentProgress(float to)
    {
        yield return StartCoroutine(AnimateFromTo(progressBar.value, to));
    }

    /// <summary>
    /// Advances by animationSpeed per second and only moves upward; if to is not above the bar's
    /// value, the coroutine ends at once. With speed 1, going from 0.25 to 0.75 takes about half a
    /// second.
    /// </summary>
    private IEnumerator AnimateFromTo(float from, float to)
    {
        while (from < to)
        {
            from += Time.deltaTime * animationSpeed;
            progressBar.value = from;
            yield return null;
        }
    }

    private void SetData()
    {
        SetLabels();
        SetProgress();
    }
    
    private void SetLabels()
    {
        vipLevel.text = VIPLogic.VIPLevelString;
        progress.text = VIPLogic.VIPProgressValue;
    }

    private void SetProgress()
    {
        progressBar.value = VIPLogic.VIPProgress;
    }

    private void SetTempValues(int level)
    {
        progressBar.value = 0f;
        vipLevel.text = VIPLogic.VIPLevelStringForLevel(level);
        // For a level where PointsForLevel returns 500, this shows "0/500".
        progress.text = string.Format("0/{0}", VIPLogic.PointsForLevel(level));
    }

    private void SubscribeToUserUpdate()
    {
        UserLogic.OnUserUpdate += OnUserUpdate;
    }

    private void UnsubscribeFromUserUpdate()
    {
        UserLogic.OnUserUpdate -= OnUserUpdate;
    }

    private void OnUserUpdate(User u)
    {
        SetData();
    }

    private void OnDestroy()
    {
        UnsubscribeFromUserUpdate();
    }
}
