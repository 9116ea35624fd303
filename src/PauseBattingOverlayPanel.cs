/*
 * Plays an open tween group on the pause overlay; Close plays the close group, yields each frame
 * until the tween's one-shot finish callback fires, then destroys the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PauseBattingOverlayPanel : BasePanel
{
	public int openTweenGroup;
	public int closeTweenGroup;
	public UIPlayTween playTween;

	public static PauseBattingOverlayPanel Create()
    {
		return PanelHelper.Create<PauseBattingOverlayPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
    }

	public void Open()
	{
		playTween.tweenGroup = openTweenGroup;
		playTween.Play( true );
	}

	public IEnumerator Close()
	{
		bool waitForFinish = true;
		playTween.tweenGroup = closeTweenGroup;
		EventDelegate.Add( playTween.onFinished, delegate(){
			waitForFinish = false;
		}, true );
		playTween.Play( true );
				
		while( waitForFinish )
		{
			yield return null;
		}

		Destroy( gameObject );
	}
}
