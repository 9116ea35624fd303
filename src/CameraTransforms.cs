/*
 * Uses child cameras named after Id values as stored camera poses. Start disables them all so they
 * do not render. FindById copies the named child's position, rotation and field of view into a
 * CameraPose, and logs an error and returns null when no child matches.
 */
using UnityEngine;

public class CameraTransforms : MonoBehaviour
{
	public CameraPose FindById(Id id)
	{
		Camera c = FindCamera(id);

		if(c == null)
		{
			Debug.LogError("Unable to find camera pose: " + id);
			return null;
		}

		return GetCameraPose(c);
	}

	private void Start()
	{
		Camera[] transforms = GetComponentsInChildren<Camera>();

		for(int i = 0, count = transforms.Length; i < count; i++)
		{
			transforms[i].enabled = false;
		}
	}

	private CameraPose GetCameraPose(Camera c)
	{
		return new CameraPose()
		{
			position = c.transform.position,
			rotation = c.transform.rotation,
			fieldOfView = c.fieldOfView,
		};
	}

	private Camera FindCamera(Id id)
	{
		Transform t = transform.Find(id.ToString());

		if(t == null)
		{
			return null;
		}

		return t.camera;
	}

	public class CameraPose
	{
		public Vector3 position;
		public Quaternion rotation;
		public float fieldOfView;
	}

	public enum Id
	{
		None,
		Aerial,
		BattingCatcher,
		BattingUmpire,
		CenterField1,
		HighHome,
		High1B,
		High3B,
		IntroStart,
		Jumbotron,
		Low1B,
		Low3B,
		Dramatic1B,
	}
}
