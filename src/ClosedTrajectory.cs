/*
 * Trajectory base with start point p0, end point p1 and end time t1.
 */
using UnityEngine;

public abstract class ClosedTrajectory : ITrajectory
{
    public float t1 { get; protected set; }
    public Vector3 p0 { get; protected set; }
    public Vector3 p1 { get; protected set; }

    public abstract Vector3 GetPosition(float time);
}
