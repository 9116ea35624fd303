/*
 * Supplies a box for camera framing: local bounds, taken from the mesh in Start when their extents
 * are zero, and mapped to world space on each read.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraControllerTarget : MonoBehaviour
{
	public Bounds localBounds;

	void Start()
	{
		if(localBounds.extents == Vector3.zero)
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			
			if(mf != null)
			{
				Mesh sharedMesh = mf.sharedMesh;
				
				if(sharedMesh != null)
				{
					localBounds = sharedMesh.bounds;
				}
			}
		}
	}
	
	public Bounds worldBounds
	{
		get { return GetWorldBounds(); }
	}
	
	private void OnDrawGizmosSelected()
	{
		Bounds b = GetWorldBounds();
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(b.center, b.size);
	}
	
	private Bounds GetWorldBounds()
	{
		// Only center and scale are transformed and rotation is ignored, so the box stays
		// axis-aligned.
		return new Bounds(transform.TransformPoint(localBounds.center), Vector3.Scale(localBounds.size, transform.lossyScale));
	}
}
