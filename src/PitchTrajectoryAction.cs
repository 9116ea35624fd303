/*
 * Plays a pitch trajectory on the ball when the action fires, relative to the field's virtual
 * transform. It also lets a timeline place the pitch by the time it ends.
 */
using UnityEngine;

public class PitchTrajectoryAction
{
	public float startTime;

	public PitchTrajectoryAction( BallController ballController, PitchTrajectory pitchTrajectory )
	{
		this.ballController = ballController;
		this.pitchTrajectory = pitchTrajectory;
	}

	public BallController ballController { get; private set; }
	public PitchTrajectory pitchTrajectory { get; private set; }

	/// <summary>
	/// t1 is treated as the pitch's duration. For example, with t1 0.5, setting endTime 3 gives
	/// startTime 2.5.
	/// </summary>
	public float endTime { get { return startTime + pitchTrajectory.t1; } set { startTime  = value - pitchTrajectory.t1; } }

	public void Play( float time, Timeline.PlayMode playMode )
	{
		// Play overwrites any startTime set through endTime, backdating it by `time` so a late
		// start resumes mid-pitch.
		startTime = Time.time - time;
		ballController.PlayTrajectory( startTime, pitchTrajectory, RenderObjectController.instance.field.virtualTransform );
	}
}
