/*
 * Plays tween groups around a video ad. PreAdVideo and PostAdVideo each set a group, play it and
 * yield every frame until it finishes, while ShowGoldMessage plays its group without waiting. All
 * three share one playTween, so its group is switched before each play.
 */
using System.Collections;
using UnityEngine;

public class VideoAdPanel : BasePanel
{
	// Tween Components
	public UIPlayTween playTween;
	public int preVideoTweenGroup = 2;
	public int goldMessageTweenGroup = 3;
	public int postVideoTweenGroup = 4;

	public static VideoAdPanel Create()
	{
		return PanelHelper.Create<VideoAdPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	//= Coroutines =====================================================================================================

	public IEnumerator PreAdVideo()
	{
		playTween.tweenGroup = preVideoTweenGroup;
		bool waitForPanel = true;

		// The handler is added as one-shot, so it is removed after clearing the captured flag and
		// does not pile up across calls.
		EventDelegate.Add(playTween.onFinished, delegate ()
		{
			waitForPanel = false;
		}, true);

		playTween.Play(true);

		while (waitForPanel)
		{
			yield return null;
		}
	}

	public void ShowGoldMessage()
	{
		playTween.tweenGroup = goldMessageTweenGroup;
		playTween.Play(true);
	}

	public IEnumerator PostAdVideo()
	{
		playTween.tweenGroup = postVideoTweenGroup;
		bool waitForPanel = true;

		EventDelegate.Add(playTween.onFinished, delegate ()
		{
			waitForPanel = false;
		}, true);

		playTween.Play(true);

		while (waitForPanel)
		{
			yield return null;
		}
	}
}
