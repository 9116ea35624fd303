/*
 * Plays one tween animation and returns only after it finishes and postAnimationDelay has passed.
 * The finish callback clears the flag the coroutine waits on and removes itself; the click
 * listener covers just clickObject.
 */
using UnityEngine;
using System.Collections;

public class PlayerUpToBatPanel : BasePanel
{
	public UIPlayTween playTween;
	public float postAnimationDelay = 0.5f;
	public GameObject clickObject;
	bool tweenPlaying = false;
	
	//*****************************************
	// Overrides
	//*****************************************
	public static PlayerUpToBatPanel Create()
	{
		return PanelHelper.Create<PlayerUpToBatPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}
	
	public ClickListener CreateClickListener()
	{
		ClickListener cl = new ClickListener();
		cl.Attach(clickObject);
		
		return cl;
	}

	//*****************************************
	// Methods
	//*****************************************
	public IEnumerator PlayAnimation()
	{
		// The flag is raised before playing, so the loop below waits even if the tween takes
		// several frames to start.
		tweenPlaying = true;
		
		EventDelegate.Add(playTween.onFinished, OnAnimationFinished);
		
		playTween.Play(true);
		
		while(tweenPlaying)
			yield return null;
		
		yield return new WaitForSeconds(postAnimationDelay);
	}
	
	void OnAnimationFinished()
	{
		tweenPlaying = false;
		EventDelegate.Remove(playTween.onFinished, OnAnimationFinished);
	}
	
}
