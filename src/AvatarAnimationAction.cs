using System.Linq;
using UnityEngine;

public class AvatarAnimationAction
{
	public float startTime = 0f;
	public Pose startPose = default( Pose );

	public AvatarAnimationAction( AvatarAnimationController avatar, AvatarAnimation.State targetState )
	{
		this.avatar = avatar;
		this.targetState = targetState;
		this.targetStateInfo = avatar.avatarAnimationInfo.FindStateInfo( targetState );
	}

	public AvatarAnimation.State targetState { get; private set; }
	public AvatarAnimation.StateInfo targetStateInfo { get; private set; }

	public float endTime
	{
		get
		{
			return startTime + targetStateInfo.length;
		}
		set
		{
			startTime = value - targetStateInfo.length;
		}
	}

	public Pose endPose
	{
		get
		{
			return GetPoseAtTime( endTime );
		}
		set
		{
			SetPoseAtTime( endTime, value );
		}
	}
	
	public AvatarAnimationController avatar { get; private set; }
	public bool enableTransition = true;

	public virtual void Play( float time, Timeline.PlayMode playMode )
	{
		this.startTime = Time.time - time;
		avatar.Clear();

		// If we're starting a slow run, start at half speed
		if ( targetState == AvatarAnimation.State.Run_Ground_Catch )
		{
			avatar.SetFloat( AvatarAnimation.Parameter.Speed, 1f );
		}
		else if ( targetState == AvatarAnimation.State.Run_Catch_High_Back ||
			 targetState == AvatarAnimation.State.Run_Catch_High_Left ||
			 targetState == AvatarAnimation.State.Run_Dive_Catch_Throw ||
			 targetState == AvatarAnimation.State.Run_Miss_High_Back ||
			 targetState == AvatarAnimation.State.Run_Miss_High_Left ||
			 targetState == AvatarAnimation.State.Run_Dive_Miss )
		{
			avatar.SetFloat( AvatarAnimation.Parameter.Speed, 0.5f );
		}

#if !UNITY_PS4
		if ( !ShouldAttemptTransition( time, playMode ) || !avatar.Transition( targetState ) )
#endif
		{
			avatar.Play( targetState, startPose, time );
		}

		if ( matchTargetInfo != null )
		{
			avatar.MatchTarget( targetState, matchTargetInfo.matchPosition, matchTargetInfo.matchRotation, matchTargetInfo.targetBodyPart,
				matchTargetInfo.weightMask, matchTargetInfo.startTime + startTime, matchTargetInfo.targetTime + startTime );
		}
	}

	private bool ShouldAttemptTransition( float time, Timeline.PlayMode playMode )
	{
		if ( !enableTransition )
		{
			return false;
		}

		// Disable transitions during a scrub (play from the past w/ 0 delta time)
		if ( playMode != Timeline.PlayMode.Update )
		{
			return false;
		}

		// Check that we're playing the action at the beginning. We want to make sure we're not
		// transitioning into the middle of this action.
		if ( time > Time.deltaTime )
		{
			return false;
		}

		return true;
	}

	// Convert an event time from the state's local to global time
	public float GetEventTime( AvatarAnimation.Event e )
	{
		return startTime + targetStateInfo.GetEventTime( e );
	}

	// Set animation event time and adjust startTime to keep the whole animation in sync
	public void SetEventTime( AvatarAnimation.Event e, float time )
	{
		startTime = time - targetStateInfo.GetEventTime( e );
	}

	// Returns the position of an event defined in the .anim file
	public Vector3 GetEventPos( AvatarAnimation.Event e )
	{
		var localPos = targetStateInfo.GetEventPosition( e );
		var worldPos = startPose.TransformPoint( localPos );
		return worldPos;
	}

	// Sets the starting pose such that the event position is equal to pos
	public void SetEventPose( AvatarAnimation.Event e, Vector3 pos, bool ignoreY = true )
	{
		var localPos = targetStateInfo.GetEventPosition( e );
		var worldPos = startPose.TransformPoint( localPos );

		var dt = pos - worldPos;

		if ( ignoreY )
		{
			dt.y = 0;
		}

		startPose.position += dt;
	}

	public Pose GetPoseAtTime( float time )
	{
		var localPose = targetStateInfo.GetRootPose( time - startTime );
		return Pose.Combine( startPose, localPose );
	}

	public void SetPoseAtTime( float time, Pose pose )
	{
		var localPose = targetStateInfo.GetRootPose( time - startTime );
		var inverse = Pose.Inverse( localPose );
		startPose = Pose.Combine( pose, inverse );
	}

	private class MatchTargetInfo
	{
		public Vector3 matchPosition;
		public Quaternion matchRotation;
		public AvatarTarget targetBodyPart;
		public MatchTargetWeightMask weightMask;
		public float startTime;
		public float targetTime;
	}

	MatchTargetInfo matchTargetInfo = null;

	public void MatchTarget( Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startTime, float targetTime )
	{
		matchTargetInfo = new MatchTargetInfo();
		matchTargetInfo.matchPosition = matchPosition;
		matchTargetInfo.matchRotation = matchRotation;
		matchTargetInfo.targetBodyPart = targetBodyPart;
		matchTargetInfo.weightMask = weightMask;
		matchTargetInfo.startTime = startTime - this.startTime;
		matchTargetInfo.targetTime = targetTime - this.startTime;
	}

	public void ClearMatchTarget()
	{
		matchTargetInfo = null;
	}
}
