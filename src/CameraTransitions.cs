/*
 * Looks up the CameraTransition on the child named after the Id value, logging an error and
 * returning null if either is missing.
 */
using UnityEngine;

public class CameraTransitions : MonoBehaviour
{
	public enum Id
	{
		None,
		GameIntro,
	}

	public CameraTransition FindById(Id id)
	{
		CameraTransition t = FindTransition(id);
		
		if(t == null)
		{
			Debug.LogError("Unable to find transition: " + id);
			return null;
		}
		
		return t;
	}

	private CameraTransition FindTransition(Id id)
	{
		Transform t = transform.Find(id.ToString());

		if(t == null)
		{
			return null;
		}

		return t.GetComponent<CameraTransition>();
	}
}
