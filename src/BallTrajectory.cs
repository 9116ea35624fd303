using UnityEngine;
using System.Collections.Generic;

public class BallTrajectory : ClosedTrajectory
{
	const float G = -9.806f;  // Gravitation (m/s^2)
	const float ballRadius = 0.03632f; // in m, for a 2.86 in diameter ball
	const float ballMass = 0.145f; // in kg

	const float normalCR = 0.6f; // Normal restitution upon impact (when bouncing).
	const float shearCR = 0.7f; // Horizontal friction upon impact (when bouncing).
	const float wallCR = 0.5f; // Horizontal friction against wall.

	const float rollingAcceleration = 2f; // angular acceleration of ball when rolling
	const float rollingThreshold = 0.125f; // Ball velocity threshold for rolling.

	const float wallHeight = 2.98f; // For backWall
	const float wallProbeHeight = 1f;

	const string wallName = "backWall";

	Segment[] segments;

	private class Segment
	{
		public float t0;
		public float t1;
		public Vector3 p0;
		public Vector3 v0;
		public Vector3 a;

		public Vector3 GetPosition(float time)
		{
			float t = time - t0;
			return p0 + v0 * t + a * (0.5f * t * t);
		}

		public Vector3 GetVelocity(float time)
		{
			float t = time - t0;
			return v0 + a * t;
		}
	}

	// ============================================================================== //

	public int numBounces {
		get {
			// Every segment after the first begins at a bounce or a wall hit, so wall rebounds
			// also count as bounces here.
			return segments.Length - 1;
		}
	}

	// Trajectory resulting from a single bounce (two segments)
	// If you don't care about the exact shape of the trajectory, CreateThrow() should work well.
	// @p0 is the ball position when someone throws it.
	// @x is the ball position when it bounces next
	static readonly Vector3 gravityAcceleration = new Vector3(0, G, 0);

	public static BallTrajectory CreateBounce(Vector3 p0, Vector3 p1, float duration)
	{
		// Solves for the first flight time t0 such that the second arc, launched with vertical
		// speed scaled by normalCR, lands at height h1 once the total time reaches duration.
		float h0 = p0.y;
		float h1 = p1.y;
		
		float a = 0.5f * G * (normalCR + 1f);
		float b = -G * duration * (1f + 0.5f * normalCR);
		float c = 0.5f * G * duration * duration - normalCR * h0 - h1;
		float d = normalCR * duration * h0;
		float[] roots = MathHelper.FindCubicRoots(a, b, c, d);
		// With several real roots the median one is taken; this assumes at least one root comes
		// back.
		float t0 =  (roots.Length > 1) ? MathHelper.Median(roots) : roots[0];

		float t1 = duration - t0;
		// Launch speed that carries the ball from h0 down to ground level at time t0.
		float vy0 = -0.5f * G * t0 - h0 / t0;

		Vector3 v = p1 - p0;
		v.y = 0f;
		float horizontalDistance = v.magnitude;
		// Horizontal speed drops by shearCR at the bounce. With a 90 m distance, t0 2 and t1 1,
		// this gives 90/(0.7+2) ≈ 33.3 m/s.
		float vxz0 = horizontalDistance / (shearCR * t1 + t0);

		// A zero horizontal distance divides by zero here.
		Vector3 v0 = v * (vxz0 / horizontalDistance);
		v0.y = vy0;

		return Create(p0, v0);
	}

	// You need to solve: p1 = p0 + v0 * duration + a/2 * duration * duration
	// Too bad gravity is the only issue here.
	public static BallTrajectory CreateNoBounce(Vector3 p0, Vector3 p1, float duration)
	{
		Vector3 d = p1 - p0;
		float height = d.y;
		d.y = 0f;
		Vector3 v0 = d / duration;
		// Vertical launch speed that gives a rise of height over duration under gravity. For
		// example, with duration 1 and height 0 it is ≈4.9 m/s.
		v0.y = -0.5f * G * duration + height / duration;

		return Create(p0, v0);
	}

	public static BallTrajectory CreateThrow(Vector3 p0, Vector3 p1)
	{
		// The default speed is 40 units per second, so an 80 unit throw lasts 2 seconds.
		return CreateThrow(p0, p1, Vector3.Distance(p0, p1) / 40f);
	}


	public static BallTrajectory CreateThrowWithSpeed(Vector3 p0, Vector3 p1, float speed)
	{
		return CreateThrow(p0, p1, Vector3.Distance(p0, p1) / speed);
	}

	/// <summary>
	/// Creates the throw from the pitcher's mound to home plate.
	/// </summary>
	/// <returns>The throw.</returns>
	/// <param name="p0">The pitch's starting point.</param>
	/// <param name="p1">Where the pitch ends up (oftentimes home plate with x,z slightly varied).</param>
	/// <param name="duration">How long the animation of the pitch should take.</param>
	public static BallTrajectory CreateThrow(Vector3 p0, Vector3 p1, float duration)
	{
		// 1 bounce for long throws.
		float distance = Vector3.Distance(p0, p1);
		Debug.Log("Throw distance " + distance);
		BallTrajectory trajectory;
		// Throws longer than 80 units are given one bounce before reaching p1.
		if (distance > 80)
		{
			trajectory = CreateBounce(p0, p1, duration);
		}
		else
		{
			trajectory = CreateNoBounce(p0, p1, duration);
		}
		// The end time is forced to duration, so GetPosition returns p1 at duration even if the
		// simulated path runs longer.
		trajectory.t1 = duration;
		return trajectory;
	}

	// @p : point ball was launched from
	// @v : velocity after launch
	public static BallTrajectory Create(Vector3 p0, Vector3 v0)
	{
		var list = new List<Segment>();
		
		float halfBallH = ballRadius;
		
		float t0 = 0; // Start time

		Vector3 p = p0;       // position
		Vector3 v = v0;       // velocity

		float hitTime = 0f; // time at which something was hit
		
		while (true)
		{
			Vector3 hitNorm;

			var s = new Segment();
			s.t0 = t0;
			s.p0 = p;

			// Velocity threshold check for rolling.
			float e = 1.4218699f * (p.y - ballRadius) + 0.5f * ballMass * v.y * v.y;
			// Below the threshold the ball is treated as rolling; vertical motion is dropped and
			// only horizontal deceleration applies.
			if (e > rollingThreshold)
			{
				// Solve for two roots h and x:
				// h * h + G * x * h + 0.5f * G * (p.y - halfBallH) = 0f

				// The flight duration is the largest root.
				float duration = (-v.y - Mathf.Sqrt(v.y * v.y - 2f * G * (p.y - halfBallH))) / G;

				// check for wall being hit (ball's velocity linearly decreases)
				bool hitWall = TestWallCollision(p, v, gravityAcceleration, duration, out hitTime, out hitNorm);
				if(hitWall) {
					duration = hitTime;
				}

				s.v0 = v;
				s.a = gravityAcceleration;
				s.t1 = t0 + duration;
				// Position and velocity advance to the end of this segment so the next one starts
				// where this one ends.
				p += v * duration + gravityAcceleration * (0.5f * duration * duration);
				v += gravityAcceleration * duration;
				t0 += duration;

				if (!hitWall) {
					// Reverse y, keep x and z.
					float y = v.y;
					v.y = 0f;
					// At a ground bounce the horizontal speed is scaled by shearCR and the
					// vertical speed is reversed and scaled by normalCR.
					v *= shearCR;
					v.y = -y * normalCR;
				} else {
					// A wall hit reflects the velocity about the wall normal and damps it by
					// wallCR; gravity carries on in the next segment.
					v = Vector3.Reflect(v, hitNorm) * wallCR;
				}

				list.Add(s);
			}
			else
			{
				v.y = 0f; // Velocity threshold trick!
				
				s.v0 = v;
				
				bool done = true;
				
				float horizontalDistance = v.magnitude;
				if (horizontalDistance > 0f)
				{
					float horizontalAcceleration = BallTrajectory.rollingAcceleration;
					Vector3 rollingAcceleration = v * (-horizontalAcceleration / horizontalDistance);
					
					// Time for a constant deceleration of 2 to bring the ball to rest. For
					// example, 4 m/s stops in 2 seconds.
					float duration = horizontalDistance / horizontalAcceleration;
					bool hitWall = TestWallCollision(p, v, rollingAcceleration, duration, out hitTime, out hitNorm);
					if(hitWall) {
						duration = hitTime;
					}

					s.a = rollingAcceleration;
					s.t1 = t0 + duration;
					p += v * duration + s.a * (0.5f * duration * duration);
					v += s.a * duration;
					t0 += duration;

					if(hitWall) {
						v = Vector3.Reflect(v, hitNorm) * wallCR;
						// A rebound during a roll starts another rolling segment; the loop ends
						// only after a roll finishes without a wall hit.
						done = false;
					}
				}
				else
				{
					s.a = Vector3.zero;
					// A ball already at rest adds one segment of zero length so the list is never
					// empty.
					s.t1 = t0;
				}

				list.Add(s);

				if(done)
					break;
			}
		}
		
		var trajectory = new BallTrajectory();
		trajectory.p0 = p0;
		trajectory.p1 = p;
		trajectory.t1 = t0;
		trajectory.segments = list.ToArray();
		return trajectory;
	}

	public override Vector3 GetPosition(float time)
	{
		// Times outside 0 to t1 clamp to the end points without looking up a segment.
		if (time <= 0f)
		{
			return p0;
		}
		else if (time >= t1)
		{
			return p1;
		}
		else
		{
			return FindSegment(time).GetPosition(time);
		}
	}

	public float GetBounceTime(int bounceIndex) {
		// The end of segment bounceIndex is the moment of that bounce; the index must be below the
		// segment count.
		return segments [bounceIndex].t1;
	}

	public Vector3 GetVelocity(float time)
	{
		// Outside 0 to t1 this returns zero, so time 0 gives zero velocity rather than v0.
		if (time <= 0f || time > t1)
		{
			return Vector3.zero;
		}

		return FindSegment(time).GetVelocity(time);
	}

	private Segment FindSegment(float time)
	{
		int num = segments.Length;
		for (int i = 0; i < num; ++i)
		{
			// Segments are ordered by time, so the first one ending after time is the one in
			// progress.
			if (segments[i].t1 > time)
			{
				return segments[i];
			}
		}
		return segments[num - 1];
	}

	// for using moving the camera to look at the ball
	public static bool TestWallCollision(Vector3 point, Vector3 direction, out RaycastHit hit) {
		// Hits come back in no set order; the first collider named backWall is returned, not
		// necessarily the nearest.
		RaycastHit[] hits = Physics.RaycastAll (point, direction);
		foreach (RaycastHit h in hits) {
			if (h.collider.gameObject.name == wallName) {
				hit = h;
				return true;
			}
		}

		hit = new RaycastHit ();
		return false;
	}

	// for using the ball trajectory functions
	private static bool TestWallCollision(Vector3 p, Vector3 v, Vector3 a, float t, out float hitTime, out Vector3 hitNormal) {
		hitTime = 0f;
		hitNormal = Vector3.zero;

		// raycast from {p.x, wallProbeHeight, p.z} thorugh {p.x + v.x * t + a.x * 0.5 * t^2, wallProbeHeight, p.z + v.z * t + a.z * 0.5 * t^2
		Vector3 probePosition = p;
		// The ray is cast at a fixed height, so only horizontal motion is tested and height is
		// checked afterwards.
		probePosition.y = wallProbeHeight;

		Vector3 probeDirection = v;
		probeDirection.y = 0f;

		// get length and rebase direction vector
		float horizontalVelocity = probeDirection.magnitude;
		if(horizontalVelocity <= float.Epsilon)
			return false;
		float horizontalAcceleration = Vector3.Dot(probeDirection, a) / horizontalVelocity;

		// The probe covers the horizontal distance travelled in time t under the projected
		// acceleration.
		float probeLength = horizontalVelocity * t + horizontalAcceleration * (0.5f * t * t);
		RaycastHit[] hits = Physics.RaycastAll(probePosition, probeDirection, probeLength);
		foreach (RaycastHit h in hits)
		{
			if (h.collider.gameObject.name != wallName) {
				continue;
			}

			hitTime = 0f;
			if(h.distance > float.Epsilon)
			{
				// solve for time to hit wall using distance
				// find root of quadratic: (h.distance) = horizontalVelocity * time + (horizontalAcceleration / 2) * time*time
				//                         0 = (h.distance) - horizontalVelocity * time - (horizontalAcceleration / 2) * time*time
				if(Mathf.Abs(horizontalAcceleration) > float.Epsilon) {
					// Positive root of distance = v·t + a·t²/2, where a is negative while rolling.
					hitTime = (-horizontalVelocity + Mathf.Sqrt(horizontalVelocity * horizontalVelocity + 2 * horizontalAcceleration * h.distance)) / horizontalAcceleration;
				} else {
					hitTime = h.distance / horizontalVelocity;
				}
			}

			// test that the height at the time of collision is valid for it to hit
			bool wallHit = true;
			if(Mathf.Abs(v.y) > 0.0f || Mathf.Abs(a.y) > 0.0f)
			{
				float verticalPosition = p.y + v.y * hitTime + a.y * (0.5f * hitTime * hitTime);
				// The hit counts only if the bottom of the ball is at or below the wall top, so
				// higher balls clear the wall.
				wallHit = (verticalPosition - ballRadius) <= wallHeight;
			}

			if(wallHit) {
				// success!
				hitNormal = h.normal;
				return true;
			}
		}

		return false;
	}
}
