/*
 * Builds perspective projection matrices in the OpenGL layout and transforms arrays of points. The
 * matrix builders write into a caller's Matrix4x4 through ref, because the struct would otherwise
 * be copied.
 */
using UnityEngine;

public static class MatrixHelper 
{
	public static Vector3[] MultiplyPoints(Matrix4x4 m, Vector3[] points)
	{
		// A new array is returned, and the input points are left unchanged.
		var dest = new Vector3[points.Length];
		for (int i = 0, n = points.Length; i < n; i++)
		{
			dest[i] = m.MultiplyPoint(points[i]);
		}
		return dest;
	}

	public static void GetImageProjectionMatrix(ref Matrix4x4 m, float width, float height, float cx, float cy, float distance)
	{
		// Convert y coordinate, where top = height
		cy = height - cy;
		
		// After the flip, right-left equals width and bottom-top equals height, so m00 = distance,
		// m11 = -distance, m02 = -cx and m12 = minus the original cy. For example, width 640, cx
		// 320 and distance 500 give m00 = 500 and m02 = -320.
		float left = -cx;
		float right = width - cx;
		float bottom = height - cy;
		float top = -cy;
		
		float near = distance;
		
		float midX =  width * near / (right - left);
		float midY = -height * near / (bottom - top);
		float midU = left * width / (right - left);
		float midV = -bottom * height / (bottom - top);
		
		// OpenGL perspective matrix
		float a = 0;
		// With a and b zero the third row is empty, so no depth survives the projection.
		float b = 0;
		float c = -1;
		
		m[0,0] = midX;	m[0,1] = 0; 	m[0,2] = midU;	m[0,3] = 0;
		m[1,0] = 0;		m[1,1] = midY;	m[1,2] = midV;	m[1,3] = 0;
		m[2,0] = 0;		m[2,1] = 0;		m[2,2] = a;		m[2,3] = b;
		m[3,0] = 0;		m[3,1] = 0;		m[3,2] = c;		m[3,3] = 0;
	}
		
	public static void PerspectiveOffCenterMatrix(ref Matrix4x4 m, float left, float right, float bottom, float top, float near, float far)
	{
		// Example: left -1, right 1 and near 1 give midX 1 and midU 0, a centred frustum.
		float midX =  (2.0f * near) / (right - left);
		float midY =  (2.0f * near) / (top - bottom);
		float midU =  (right + left) / (right - left);
		float midV =  (top + bottom) / (top - bottom);
		
		// OpenGL perspective matrix
		float a = -(far + near) / (far - near);
		float b = -(2.0f * far * near) / (far - near);
		float c = -1.0f;
		
		m[0,0] = midX;	m[0,1] = 0; 	m[0,2] = midU;	m[0,3] = 0;
		m[1,0] = 0;		m[1,1] = midY;	m[1,2] = midV;	m[1,3] = 0;
		m[2,0] = 0;		m[2,1] = 0;		m[2,2] = a;		m[2,3] = b;
		m[3,0] = 0;		m[3,1] = 0;		m[3,2] = c;		m[3,3] = 0;
	}
}
