/*
 * Drives a fielder's catch-then-throw animation and the ball handoffs along it. The base class
 * runs the animation. Catch, transfer and throw times and positions are read from the clip's
 * events relative to the action's startTime and startPose. Until the throw, Play steers the root
 * toward the pose at the catch event. Update keeps the fielder looking at and reaching for the
 * ball. CatchBall and TransferBall share Play's signature and attach the ball to the catching hand
 * and then the throwing hand.
 */
using UnityEngine;

public class CatchAndThrowAction : AvatarAnimationAction
{
	public CatchAndThrowAction( FielderController fielder, AvatarAnimation.State state, BallController ballController )
		: base( fielder.avatar, state )
	{
		this.fielder = fielder;
		this.ballController = ballController;
	}

	public FielderController fielder { get; private set; }
	public BallController ballController { get; private set; }

	public override void Play( float time, Timeline.PlayMode playMode )
	{
		// The base Play resets startTime first, so the event times read below use the new start.
		base.Play( time, playMode );

		var catchTime = this.catchTime;
		var throwTime = this.throwTime;

		// Once the throw time has passed, no target is set and the animation runs on unguided.
		if ( Time.time < catchTime )
		{
			// Before catch, match the target to the catch pos
			var pose = GetPoseAtTime( catchTime );
			// The match window runs from now to the catch, with full position and rotation weight
			// on the root.
			fielder.avatar.MatchTarget( targetState, pose.position, pose.rotation, AvatarTarget.Root, new MatchTargetWeightMask( Vector3.one, 1f ), Time.time, catchTime );
		}
		else if ( Time.time < throwTime )
		{
			// Before throw, keep matching the target to the catch pos
			var pose = GetPoseAtTime( catchTime ); // Needs to be catch time, NOT throw time
			fielder.avatar.MatchTarget( targetState, pose.position, pose.rotation, AvatarTarget.Root, new MatchTargetWeightMask( Vector3.one, 1f ), Time.time, catchTime );
		}
	}

	/// <summary>
	/// Call every frame so the look and catch targets track the ball's current position.
	/// </summary>
	public void Update()
	{
		var pos = ballController.transform.position;
		fielder.avatar.lookTarget = pos;
		fielder.avatar.catchTarget = pos;
	}

	public Vector3 catchPos { get { return GetEventPos( AvatarAnimation.Event.CatchBall ); } }
	public float catchTime
	{
		get { return GetEventTime( AvatarAnimation.Event.CatchBall ); }
		// Setting an event time shifts startTime, moving the whole animation. For example, with
		// the catch 1.2 s into the clip, catchTime 12 gives startTime 10.8.
		set { SetEventTime( AvatarAnimation.Event.CatchBall, value ); }
	}

	public Vector3 transferPos { get { return GetEventPos( AvatarAnimation.Event.TransferBall ); } }
	public float transferTime
	{
		get { return GetEventTime( AvatarAnimation.Event.TransferBall ); }
		set { SetEventTime( AvatarAnimation.Event.TransferBall, value ); }
	}

	public Vector3 throwPos { get { return GetEventPos( AvatarAnimation.Event.ThrowBall ); } }
	public float throwTime
	{
		get { return GetEventTime( AvatarAnimation.Event.ThrowBall ); }
		set { SetEventTime( AvatarAnimation.Event.ThrowBall, value ); }
	}

	public void CatchBall( float time, Timeline.PlayMode playMode )
	{
		fielder.AttachBallToCatchingHand( ballController );
	}

	public void TransferBall( float time, Timeline.PlayMode playMode )
	{
		fielder.AttachBallToThrowingHand( ballController );
	}
}
