/*
 * Builds a pitch path as a constant-acceleration curve from p0 to p1. Along z, the ball slows from
 * the start speed to a derived end speed. The x and y motion is fitted so the curve passes through
 * p0 at time 0, p1 at t1, and a break point at t2. GetPosition evaluates the curve, and
 * GetTimeByPositionZ inverts its z part.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;

public class PitchTrajectory : ClosedTrajectory
{
    private const float kMphToFps = 22f/15f;
    private const float kInchesToFeet = 1f/12f;

    public static PitchTrajectory Create(Vector3 p0, Vector3 p1, float beginSpeedMph, float breakAngleDegrees,
        float breakMagnitudeInches, float breakDistanceFeet)
    {
        // For 90 mph, 0.846*90 + 6.2867 gives about 82.4 mph at the end.
        float endSpeedMph = 0.846f * beginSpeedMph + 6.2867f;
        var v0 = new Vector3(0f, 0f, -beginSpeedMph*kMphToFps);
        float endVelocity = -endSpeedMph*kMphToFps;
        float dz = p1.z - p0.z;

        var a = new Vector3
        {
            z = (endVelocity*endVelocity - v0.z*v0.z)*0.5f/dz
        };

        const float t0 = 0f;
        float t1 = (endVelocity - v0.z)/a.z;

        float breakAngle = (90f - breakAngleDegrees)*Mathf.Deg2Rad;
        float breakDistance = breakMagnitudeInches*kInchesToFeet;

        // The break point sits breakDistanceFeet short of p1 on the straight line, then shifts by
        // the break magnitude; an angle of 0 puts the whole shift in +y.
        Vector3 pb = Vector3.Lerp(p0, p1, 1 - breakDistanceFeet/Mathf.Abs(dz));
        pb.x += Mathf.Cos(breakAngle)*breakDistance;
        pb.y += Mathf.Sin(breakAngle)*breakDistance;
        // Solves the z equation of motion for the time at which the ball reaches pb.z.
        float t2 = (-v0.z - Mathf.Sqrt(v0.z*v0.z - 2f*a.z*(p0.z - pb.z)))/a.z;

        // Invert the 3x3 matrix
        float t0_2 = t0*t0;
        float t1_2 = t1*t1;
        float t2_2 = t2*t2;

        // This is the determinant of the matrix with rows (1, t, t²) at t0, t1 and t2. With t0 = 0
        // it reduces to t1*t2*(t1 - t2), so it is zero when t2 is 0 or equals t1.
        float det = t1*t0_2 - t2*t0_2 - t1_2*t0 + t2_2*t0 - t1*t2_2 + t1_2*t2;
        if (det == 0f)
        {
            Debug.LogError("Could not invert matrix");
            return null;
        }

        float invDet = 1/det;

        var col0 = new Vector3(t1 - t2, t2 - t0, t0 - t1);
        var col1 = new Vector3(t2_2 - t1_2, t0_2 - t2_2, t1_2 - t0_2);

        Vector3 posX = new Vector3(p0.x, p1.x, pb.x);
        // The fitted t² coefficient is a/2, hence the factor of 2; col1 yields the initial
        // velocity.
        a.x = Vector3.Dot(posX, col0)*invDet*2f;
        v0.x = Vector3.Dot(posX, col1)*invDet;

        Vector3 posY = new Vector3(p0.y, p1.y, pb.y);
        a.y = Vector3.Dot(posY, col0)*invDet*2f;
        v0.y = Vector3.Dot(posY, col1)*invDet;

        return new PitchTrajectory
        {
            t1 = t1,
            p0 = p0,
            p1 = p1,
            v0 = v0,
            a = a,
        };
    }

    public override Vector3 GetPosition(float time)
    {
        // Negative times clamp to p0, and times past t1 keep extrapolating the curve.
        return time < 0f ? p0 : (p0 + v0*time + a*0.5f*(time*time));
    }

    public float GetTimeByPositionZ(float z)
    {
        float a = 0.5f*this.a.z;
        float b = this.v0.z;
        float c = p0.z - z;

        float roots = b*b - 4f*a*c;

        if (roots < 0f)
        {
            Debug.LogError("Unable to solve trajectory for time at z: " + z);
            return 0f;
        }

        float sqrt = Mathf.Sqrt(roots);

        float t0 = (-b - sqrt)/(2*a);
        float t1 = (-b + sqrt)/(2*a);

        // Returns the (-b - sqrt) root when it is not negative, otherwise the other root.
        return t0 >= 0 ? t0 : t1;
    }

    [Conditional("DEBUG_PITCH")]
    private static void Log(string message)
    {
        Debug.Log(message);
    }

    private Vector3 v0;
    private Vector3 a;
}
