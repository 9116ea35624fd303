using UnityEngine;

public class BatterRunAction
{
	public enum Mode
	{
		Jog,
		Run
	}

	private AvatarAnimation.State state;
	private AvatarAnimation.StateInfo stateInfo;
	private float rotationSpeed;
	private float radius; // for rotation

	public bool enableTransition = true;

	public BatterRunAction( BatterController batterController, Mode mode, float targetTime, Pose targetPose, float rotationSpeed = 0f )
	{
		this.batterController = batterController;
		this.state = GetState( mode );
		this.stateInfo = batterController.avatar.avatarAnimationInfo.FindStateInfo( this.state );

		// startPose is computed so the batter will arrive at targetPose at targetTime

		this.targetPose = targetPose;
		this.targetTime = targetTime;
		this.rotationSpeed = rotationSpeed;

		var velocity = stateInfo.velocity;
		if ( Mathf.Abs( rotationSpeed ) > float.Epsilon )
		{
			radius = Mathf.Abs( velocity.z / (rotationSpeed * Mathf.Deg2Rad) );
		}

		var localPose = GetLocalPoseAtTime( targetTime );
		var inverse = Pose.Inverse( localPose );
		this.startPose = Pose.Combine( targetPose, inverse );
	}

	public BatterController batterController { get; private set; }

	public Pose startPose { get; private set; }
	public Pose targetPose { get; private set; }
	public float targetTime { get; private set; }

	public static AvatarAnimation.State GetState( Mode m )
	{
		switch ( m )
		{
			case Mode.Jog: return AvatarAnimation.State.Batter_Jog_01;
			default:
			case Mode.Run: return AvatarAnimation.State.Batter_Run_01;
		}
	}

	public void Play( float time, Timeline.PlayMode playMode )
	{
		var avatar = batterController.avatar;
		if ( playMode != Timeline.PlayMode.Update || !enableTransition || ( avatar.currentState != this.state
#if !UNITY_PS4
		&& !avatar.Transition( this.state )
#endif
		) )
		{
			batterController.avatar.Play( state, time );
			batterController.avatar.SetPose( Pose.Combine( startPose, GetLocalPoseAtTime( time ) ) );
		}

		if ( time < targetTime && rotationSpeed == 0f )
		{
			batterController.avatar.MatchTarget( state, targetPose, Time.time + targetTime - time );
		}
	}

	public void Update()
	{
		batterController.transform.Rotate( 0f, rotationSpeed * Time.deltaTime, 0f );
	}

	private Pose GetLocalPoseAtTime( float time )
	{
		if ( rotationSpeed == 0f )
		{
			return stateInfo.GetRootPose( time );
		}

		var angle = time * rotationSpeed;
		var cosAngle = Mathf.Cos( angle * Mathf.Deg2Rad );
		var sinAngle = Mathf.Sin( angle * Mathf.Deg2Rad );

		var pos = Vector3.zero;
		if ( rotationSpeed > 0f )
		{
			pos.x = (1f - cosAngle) * radius;
			pos.z = sinAngle * radius;
		}
		else
		{
			pos.x = (cosAngle - 1f) * radius;
			pos.z = -sinAngle * radius;
		}

		var rot = Quaternion.Euler( 0f, angle, 0f );

		return new Pose( pos, rot );
	}
}
