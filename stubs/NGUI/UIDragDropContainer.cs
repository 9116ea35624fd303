// Stand-in for NGUI's UIDragDropContainer: a surface that takes dropped UIDragDropItems under its reparent target.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag and Drop Container")]
public class UIDragDropContainer : MonoBehaviour
{
	/// <summary>Where dropped items go; the container itself when not set.</summary>
	public Transform reparentTarget;

	protected virtual void Start()
	{
		if (reparentTarget == null) reparentTarget = transform;
	}
}
