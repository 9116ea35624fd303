using UnityEngine;

/// <summary>
/// A Pose represents a position and rotation.
/// </summary>
public struct Pose
{
    /// <summary>
    /// Zero position with no rotation; combining with it leaves a pose unchanged.
    /// </summary>
    public static readonly Pose identity = new Pose(Vector3.zero, Quaternion.identity);
    
    public Vector3 position;
    public Quaternion rotation;

    public Pose(Transform t)
    {
        this.position = t.position;
        this.rotation = t.rotation;
    }

    public Pose(Vector3 position, Quaternion rotation)
    {
        this.position = position;
        this.rotation = rotation;
    }

    public static Pose PositionLookAt(Vector3 position, Vector3 target)
    {
        // A target equal to position gives a zero direction, for which LookRotation has no defined
        // facing.
        return new Pose(position, Quaternion.LookRotation((target - position).normalized));
    }

    public static Pose PositionForward(Vector3 position, Vector3 forward)
    {
        return new Pose(position, Quaternion.LookRotation(forward));
    }

    public static Pose Lerp(Pose a, Pose b, float t)
    {
        return new Pose(Vector3.Lerp(a.position, b.position, t), Quaternion.Slerp(a.rotation, b.rotation, t));
    }

    public static Pose Combine(Pose a, Pose b)
    {
        // a is a copy, so the caller's pose is not changed.
        a.Apply(b);
        return a;
    }

    public static Pose Inverse(Pose p)
    {
        Quaternion invRot = Quaternion.Inverse(p.rotation);
        // The position is rotated by the inverse rotation and negated, so Combine(p, Inverse(p))
        // gives identity.
        Vector3 invPos = -(invRot * p.position);
        return new Pose(invPos, invRot);
    }

    public static Pose Translate(Pose p, Vector3 offset)
    {
        p.Translate(offset);
        return p;
    }

    public static Pose Translate(Pose p, float x, float y, float z)
    {
        p.Translate(x, y, z);
        return p;
    }

    /// <summary>
    /// Combines this pose with another pose. 
    /// </summary>
    /// <param name="p">The other pose to combine with this one.</param>
    public void Apply(Pose p)
    {
        // The position is updated before the rotation so that p's offset uses this pose's old
        // rotation.
        position += rotation * p.position;
        rotation = rotation * p.rotation;
    }

    /// <summary>
    /// Shifts the position relative to the rotation.
    /// Example:  A rotation pointing left with a relative x vector  points towards +z. Whereas
    /// shifting a position directly would move it in the world -x direction.
    /// </summary>
    /// <param name="offset">The amount to move along each axis relative to the rotation.</param>
    public void Translate(Vector3 offset)
    {
        position += rotation * offset;
    }

    public void Translate(float x, float y, float z)
    {
        Translate(new Vector3(x, y, z));
    }

    public void LookAt(Vector3 target)
    {
        rotation = Quaternion.LookRotation((target - position).normalized);
    }

    /// <summary>
    /// Transforms a point from local space to world space using this Pose.
    /// </summary>
    /// <param name="p">A point in local space.</param>
    public Vector3 TransformPoint(Vector3 p)
    {
        return position + rotation * p;
    }

    /// <summary>
    /// Transforms a point from world space into local space using this Pose.
    /// </summary>
    /// <param name="p">A point in world space.</param>
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        return Quaternion.Inverse(rotation) * (p - position);
    }

}
