using UnityEngine;
using System;

// Parabola trajectory similar to one computed in a baseball pitch
// Initial velocity v0 and acceleration (i.e. gravity) a do not depend
// on time. This trajectory is compatible with kinematics equations.
//
// Distances are measured in feet, and times are measured in seconds.
public class ParabolicTrajectory : ClosedTrajectory
{
	/// <summary>
	/// 5280 feet per mile divided by 3600 seconds per hour equals 88/60, so 90 mph is 132 ft/s.
	/// </summary>
	private const float mphToFps = 88.0f/60.0f;
	private const float accelGravity = 32.174f;
	private Vector3 v0;
	private Vector3 a = new Vector3(0, -accelGravity, 0);
	
	public ParabolicTrajectory() {} // no-op
		
	// Creates parabolic trajectory travelling at given speed. 
	// Speed is given in miles per hour.
	public static ParabolicTrajectory CreateSpeed(float speedMph, Vector3 beginPos, Vector3 endPos)
	{
		float speedFps = speedMph * mphToFps;
		
		Vector3 deltaBeginEndPosXZ = endPos - beginPos;
		deltaBeginEndPosXZ.y = 0;
		float deltaXZ = deltaBeginEndPosXZ.magnitude;		
		return CreateDuration(deltaXZ / speedFps, beginPos, endPos);
	}
	
	// Creates parabolic trajectory reaching the end position after given
	// duration in seconds.
	public static ParabolicTrajectory CreateDuration(float duration, Vector3 beginPos, Vector3 endPos)
	{
		// Horizontal velocity is constant. Vertical velocity is found by solving dy = vy*t -
		// g*t^2/2, so the ball reaches endPos exactly at duration. A duration of zero divides by
		// zero.
		ParabolicTrajectory t = new ParabolicTrajectory();
		
		Vector3 deltaBeginEndPos = endPos - beginPos;
		float deltaY = deltaBeginEndPos.y;
		deltaBeginEndPos.y = 0;
		float deltaXZ = deltaBeginEndPos.magnitude;
		// When begin and end share x and z, normalizing gives a zero vector, leaving only vertical
		// motion.
		deltaBeginEndPos.Normalize();
		
		Vector3 initialV = deltaBeginEndPos * (deltaXZ / duration);
		initialV.y = deltaY / duration + (accelGravity * duration * 0.5f );
		
		t.p0 = beginPos;
		t.p1 = endPos;
		t.t1 = duration;
		t.v0 = initialV;
		
		return t;
	}
	
	/// <summary>
	/// Time runs from 0 at beginPos and is not clamped, so times past t1 keep extending the
	/// parabola.
	/// </summary>
	public override Vector3 GetPosition (float time)
	{
		return p0 + v0 * time + 0.5f * time * time * a;
	}
	
	public Vector3 GetVelocity(float time)
	{
		return v0 + a * time;
	}
}
