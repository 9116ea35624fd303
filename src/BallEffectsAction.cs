/*
 * Sets how the ball looks when this timeline action fires: the trail renderer follows ballTrail,
 * while the ball mesh and its shadow object both follow ballVisible.
 */
using UnityEngine;

public class BallEffectsAction
{
	public BallEffectsAction( bool ballTrail, bool ballVisible )
	{
		this.ballTrail = ballTrail;
		this.ballVisible = ballVisible;
	}

	public bool ballTrail { get; private set; }
	public bool ballVisible { get; private set; }

	public void Play( float time, Timeline.PlayMode playMode )
	{
		// Each call writes all three settings on the shared ball controller, so the action fully
		// restates the ball's look.
		RenderObjectController.instance.ballController.ballTrailRenderer.enabled = ballTrail;
		RenderObjectController.instance.ballController.mesh.enabled = ballVisible;
		RenderObjectController.instance.ballController.ballShadow.SetActive( ballVisible );
	}
}
