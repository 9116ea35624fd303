/*
 * Each LateUpdate, also in the editor, publishes this object's position and its angle limits in
 * radians plus range limits as global shader vectors.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FakeSpotlight : MonoBehaviour
{
	public float minAngle;
	public float maxAngle;

	public float minRange;
	public float maxRange;

	private Vector4 parameters = new Vector4();

	void LateUpdate()
	{
		parameters.Set(minAngle * Mathf.Deg2Rad, maxAngle * Mathf.Deg2Rad, minRange, maxRange);

		Shader.SetGlobalVector("torrifenSpotlightWorldPos", transform.position);
		Shader.SetGlobalVector("torrifenSpotlightParams", parameters);
	}
}
