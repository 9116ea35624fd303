/*
 * Holds a mutable pair of float coordinates as a reference type.
 */
using UnityEngine;

public class Point2
{
	public float x;
	public float y;
}
