using UnityEngine;

public class BatterSwingAction
{
	public BatterController batterController;
	public BatterController.SwingType swingType;
	private AvatarAnimationAction swingAction;

	const float kTransitionWindow = 0.25f;

	public BatterSwingAction( BatterController batterController, BatterController.SwingType swingType )
	{
		this.batterController = batterController;
		this.swingType = swingType;
		swingAction = new AvatarAnimationAction( this.batterController.avatar, this.batterController.swingContactState );
	}

	public Pose startPose { get { return swingAction.startPose; } set { swingAction.startPose = value; } }
	public float startTime { get { return swingAction.startTime; } set { swingAction.startTime = value; } }
	
	public float hitTime { get { return swingAction.GetEventTime( AvatarAnimation.Event.HitBall ); }
		set { swingAction.SetEventTime( AvatarAnimation.Event.HitBall, value ); }
	}

	public void Play( float time, Timeline.PlayMode playMode )
	{

		startTime = Time.time - time; //Only needed to handle physics interactions with props

		batterController.animator.applyRootMotion = true;
		var avatar = batterController.avatar;
		if ( !avatar.MatchStateTime( batterController.swingContactState, time, kTransitionWindow ) )
		{
			avatar.Clear();
			avatar.SetTrigger( BatterController.GetSwingOutcomeParameter( swingType ) );
#if !UNITY_PS4
			if ( playMode != Timeline.PlayMode.Update || !avatar.Transition( batterController.swingContactState ) )
#endif
			{
				avatar.Play( batterController.swingContactState, swingAction.startPose, time );
			}
		}
	}
}
