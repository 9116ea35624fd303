/*
 * Vector math on the horizontal XZ plane that leaves y unchanged: quarter turns, rotation by an
 * angle, and the tangent point from a point to a circle.
 */
using UnityEngine;

public static class GeometryHelper
{
	/// <summary>
	/// Turns the vector a quarter turn in XZ, so (1,0,0) gives (0,0,-1). A dir of -1 gives the
	/// opposite side.
	/// </summary>
	public static Vector3 PerpXZ(Vector3 v, float dir=1)
	{
		return new Vector3(v.z * dir, v.y, -v.x * dir);
	}
	
	public static void InPlacePerpXZ(ref Vector3 v, float dir=1)
	{
		float tempX = v.x;
		float tempZ = v.z;
		
		v.x = tempZ * dir;
		v.z = -tempX * dir;
	}
	
	/// <summary>
	/// The angle is in degrees; 90 turns (1,0,0) into (0,0,1).
	/// </summary>
	public static void InPlaceRotateY(ref Vector3 v, float angle)
	{
		float angleRads = angle * Mathf.Deg2Rad;
		float cosVal = Mathf.Cos(angleRads);
		float sinVal = Mathf.Sin(angleRads);
		
		float tempX = v.x;
		float tempZ = v.z;
		
		v.x = (tempX * cosVal) - (tempZ * sinVal);
		v.z = (tempX * sinVal) + (tempZ * cosVal);
	}
	
	public static Vector3 FindTangentPointXZ(Vector3 center, float radius, Vector3 point, float dir)
	{
		Vector3 dirVec = point - center;
		float lengthXZ = dirVec.magnitude;
		if (lengthXZ <= radius) {
			// The point is contained within the circle.
			return lengthXZ > 0f ? center + (dirVec * -radius / lengthXZ) : center;
		} else {
			// The radius to the tangent point makes angle acos(radius/distance) with the
			// center-to-point line; for radius 1 and distance 2 that is 60 degrees. The sign of
			// dir picks which of the two tangent points is returned.
			float angleDiffOfDeath = Mathf.Acos(radius / lengthXZ) * Mathf.Rad2Deg;
			InPlaceRotateY(ref dirVec, angleDiffOfDeath * dir);
		
			return center + (dirVec * radius / lengthXZ);
		}
	}
}
