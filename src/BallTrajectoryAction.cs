/*
 * Starts a ball trajectory on a ball controller when the action plays, placing it so the
 * trajectory is already `time` seconds in.
 */
using UnityEngine;

public class BallTrajectoryAction 
{
	public float startTime;

	public BallTrajectoryAction( BallController ballController, BallTrajectory ballTrajectory )
	{
		this.ballController = ballController;
		this.ballTrajectory = ballTrajectory;
	}

	public BallController ballController { get; private set; }
	public BallTrajectory ballTrajectory { get; private set; }

	public void Play( float time, Timeline.PlayMode playMode )
	{
		// Backdating the start means a late play or a scrub resumes mid-flight. For example,
		// Time.time 10 and time 0.3 give startTime 9.7.
		startTime = Time.time - time;
		ballController.PlayTrajectory( startTime, ballTrajectory, null );
	}
}
