// Stand-in for NGUI's UIRect: the base of widgets and panels, with alpha and anchor points.
using UnityEngine;

[AddComponentMenu("NGUI/UI/Rect")]
public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	/// <summary>Anchors are not laid out here; there is nothing to recompute.</summary>
	public void ResetAndUpdateAnchors() { }
}
