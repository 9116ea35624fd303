/*
 * Describes a timed, curve-eased move between two camera poses.
 */
using UnityEngine;

public class CameraTransition : MonoBehaviour
{
	public CameraTransforms.Id source;
	public CameraTransforms.Id target;
	public float duration;
	public AnimationCurve curve;
}
