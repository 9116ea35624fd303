/*
 * Plays a jumbotron animation when the action fires, or goes back to the lineup view.
 * AnimationId.None is the request to return to the lineup.
 */
using UnityEngine;

public class JumbotronAction
{
	public JumbotronController jumbotronController;
	public JumbotronController.AnimationId animationId;
	public bool returnToLineup = true;

	public JumbotronAction( JumbotronController jumbotronController, JumbotronController.AnimationId animationId, bool returnToLineup = true )
	{
		this.jumbotronController = jumbotronController;
		this.animationId = animationId;
		this.returnToLineup = returnToLineup;
	}

	public void Play( float time, Timeline.PlayMode playMode )
	{
		if ( animationId == JumbotronController.AnimationId.None )
		{
			// ShowLineup is called only when an animation is active, so None does nothing if the
			// lineup is already showing.
			if ( jumbotronController.activeAnimationId != JumbotronController.AnimationId.None )
			{
				jumbotronController.ShowLineup();
			}
		}
		else
		{
			// returnToLineup is passed through so the controller can fall back to the lineup after
			// the animation.
			jumbotronController.PlayAnimation( animationId, returnToLineup );
		}
	}
}
