using UnityEngine;

public class FielderRunAction
{
	const AvatarAnimation.State kState = AvatarAnimation.State.Locomotion;
	const float kTargetThresholdSqr = 0.01f;
	public enum TargetMode
	{
		ContinueRunning,
		SlowAtDestination,
		StopAtDestination,
	}
	public FielderRunAction( FielderController fielderController, float endTime, Pose endPose, float speed, float direction, TargetMode mode = TargetMode.ContinueRunning )
	{
		this.fielderController = fielderController;
		this.endTime = endTime;
		this.endPose = endPose;
		this.speed = speed;
		this.direction = direction;
		this.targetMode = mode;

		AvatarAnimation.SimpleParameterProvider pp = new AvatarAnimation.SimpleParameterProvider();
		pp.SetFloat( AvatarAnimation.Parameter.Speed, speed );
		pp.SetFloat( AvatarAnimation.Parameter.Direction, direction );

		var avatarAnimInfo = fielderController.avatar.avatarAnimationInfo;
		var groundAnimInfo = avatarAnimInfo.FindStateInfo( AvatarAnimation.State.Locomotion );

		// startPose is computed so the fielder will arrive at the target at endTime
		var localPose = groundAnimInfo.GetRootPose( pp, endTime );
		var inverse = Pose.Inverse( localPose );
		this.startPose = Pose.Combine( endPose, inverse );
	}

	public FielderController fielderController { get; private set; }
	public float speed { get; private set; }
	public float direction { get; private set; }
	public float endTime { get; private set; }
	public Pose endPose { get; private set; }
	public TargetMode targetMode { get; private set; }

	private Pose startPose;
	private bool reachedTarget;
	private float lastMagSqr = float.MaxValue;

	public void Play( float time, Timeline.PlayMode playMode )
	{
		var avatar = fielderController.avatar;
		avatar.Run( speed, direction );

#if !UNITY_PS4
		if ( playMode != Timeline.PlayMode.Update || !avatar.Transition( kState ) )
#endif
		{
			avatar.Play( kState, startPose, time );
		}
	}

	public void Update()
	{
		if ( targetMode == TargetMode.ContinueRunning )
		{
			return;
		}

		if ( reachedTarget )
		{
			return;
		}

		if ( CheckTargetReached() )
		{
			TargetReached();
		}
	}

	bool CheckTargetReached()
	{
		var v = endPose.position - fielderController.transform.position;
		v.y = 0f; //only care about horizontal distance

		var magSqr = v.sqrMagnitude;
		if ( magSqr < kTargetThresholdSqr || lastMagSqr < magSqr )
			return true;

		lastMagSqr = magSqr;
		return false;
	}

	void TargetReached()
	{
		var state = targetMode == TargetMode.SlowAtDestination ? AvatarAnimation.State.Run_To_Walk : AvatarAnimation.State.Walk_To_Stop;
		fielderController.avatar.Play( state, 0f );
		reachedTarget = true;
	}
}
