using UnityEngine;

/// <summary>
/// This is for debugging purposes. 
/// It does not control or have anything to do with the app itself. It only exists to test
/// if there is anything in the game that is running a different timescale and to set that timescale.
/// </summary>
public class ModifyTimescale : MonoBehaviour
{
	public bool update = false;
	public float timeScale = 1.0f;

	public float current;

	void Update ()
	{
		// Only while update is set is the inspector value pushed; current always mirrors the live
		// timescale so changes from elsewhere can be seen.
		if (update)
			Time.timeScale = timeScale;

		current = Time.timeScale;
	}
}
