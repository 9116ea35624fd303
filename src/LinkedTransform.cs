using UnityEngine;

public class LinkedTransform : MonoBehaviour {
	
	public Transform target;			// drop the target into inspector
	
	/// <summary>
	/// LateUpdate so the target's movement this frame is already applied. Target must be assigned
	/// or this throws every frame.
	/// </summary>
	void LateUpdate() {
		transform.position = target.position;
	}
	
}
