/*
 * Holds a bat on a transform until Drop, then hands it to physics on the next LateUpdate. While
 * the bat is held, each LateUpdate records its pose. At the drop, the change from that recorded
 * pose over deltaTime becomes its linear and angular velocity, so the bat carries its swing
 * momentum.
 */
using UnityEngine;

public class BatController : MonoBehaviour
{
	private State state;

	private Vector3 prevPosition;
	private Quaternion prevRotation;

	private Transform dropParent;
	
	public void Attach(Transform t)
	{
		state = State.Attached;
		
		transform.parent = t;
		
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		
		rigidbody.isKinematic = true;
		rigidbody.interpolation = RigidbodyInterpolation.None;
	}
	
	public void Drop(Transform t)
	{
		state = State.PendingDrop;
		
		dropParent = t;
	}

	void LateUpdate()
	{
		if(state == State.Attached)
		{
			prevPosition = transform.position;
			prevRotation = transform.rotation;
		}
		else if(state == State.PendingDrop)
		{
			TransitionToDropping();
		}
	}
	
	private void TransitionToDropping()
	{
		state = State.Dropping;
		
		transform.parent = dropParent;

		rigidbody.isKinematic = false;
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		rigidbody.velocity = GetVelocity();
		rigidbody.angularVelocity = GetAngularVelocity();
	}
	
	private Vector3 GetVelocity()
	{
		return (transform.position - prevPosition) / Time.deltaTime;
	}

	private Vector3 GetAngularVelocity()
	{
		Quaternion deltaRotation = transform.rotation * Quaternion.Inverse(prevRotation);

		float deltaAngle = 0.0f;
		Vector3 dropAxis = Vector3.zero;
		
		deltaRotation.ToAngleAxis(out deltaAngle, out dropAxis);
		// ToAngleAxis gives an angle from 0 to 360; treating 350 as -10 picks the shorter turn
		// about the same axis.
		if(deltaAngle > 180.0f) deltaAngle -= 360.0f;
		
		Vector3 v = dropAxis * (deltaAngle * Mathf.Deg2Rad / Time.deltaTime);
		
		return v;
	}
	
	private enum State
	{
		None,
		Attached,
		PendingDrop,
		Dropping,
	}
}
