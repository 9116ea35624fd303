using System;
using UnityEngine;

/// <summary>
/// Transform utilities for reparenting, copying and converting space.
/// </summary>
public static class TransformHelper
{
	/// <summary>
	/// Add a new child to a parent, maintaining the child's local values.
	/// </summary>
	public static void AddChildLocal(Transform parent, Transform child)
	{
		var position = child.localPosition;
		var rotation = child.localRotation;
		var scale = child.localScale;

		// Setting parent keeps the world pose and rewrites local values. Restoring them afterwards
		// keeps the local pose instead.
		child.parent = parent;

		child.localPosition = position;
		child.localRotation = rotation;
		child.localScale = scale;
	}

	/// <summary>
	/// The transform method will correctly write a ray in local space to world space.
	/// </summary>
	public static Ray TransformRay(Transform t, Ray r)
	{
		// TransformDirection ignores scale, so the direction keeps its length while the origin is
		// scaled.
		return new Ray(t.TransformPoint(r.origin), t.TransformDirection(r.direction));
	}

	/// <summary>
	/// The transform method will correctly write a ray in world space to local space.
	/// </summary>
	public static Ray InverseTransformRay(Transform t, Ray r)
	{
		return new Ray(t.InverseTransformPoint(r.origin), t.InverseTransformDirection(r.direction));
	}

	/// <summary>
	/// Component version of this function exists, but every transform adds overhead.
	/// </summary>
	public static Vector3[] TransformPoints(Transform t, Vector3[] p)
	{
		var length = p.Length;
		var destination = new Vector3[length];
		for(var i = 0; i < length; i++)
		{
			destination[i] = t.TransformPoint(p[i]);
		}

		return destination;
	}

	/// <summary>
	/// Component version of this function exists, but every transform adds overhead.
	/// </summary>
	public static Vector3[] InverseTransformPoints(Transform t, Vector3[] p)
	{
		var length = p.Length;
		var destination = new Vector3[length];
		for(var i = 0; i < length; i++)
		{
			destination[i] = t.InverseTransformPoint(p[i]);
		}

		return destination;
	}

	public static void CopyFromLocal(Transform source, Transform target)
	{
		target.localPosition = source.localPosition;
		target.localRotation = source.localRotation;
		target.localScale = source.localScale;
	}

	public static void MoveToGlobal(Transform source, Transform dest)
	{
		// Scale is not copied; only position and rotation are.
		dest.position = source.position;
		dest.rotation = source.rotation;
	}

	/// <summary>
	/// Depth-first search in child order. It returns the first match and compares names exactly.
	/// </summary>
	public static Transform Search(Transform root, string name)
	{
		if(root.name.Equals(name))
		{
			return root;
		}
		else
		{
			for(var i = 0; i < root.childCount; i++)
			{
				var c = Search(root.GetChild(i), name);
				if(c == null)
				{
					continue;
				}

				return c;
			}
		}

		return null;
	}
}
