// Stand-in for NGUI's UIScrollView: a panel's scrollable content; keeps its movement settings and measures its widgets.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Scroll View")]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	/// <summary>Bounds of the active widgets under the scroll view, in its local space (widgets taken as centred on their position).</summary>
	public Bounds bounds
	{
		get
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f);
			Vector3 max = new Vector3(float.MinValue, float.MinValue, 0f);
			foreach (UIWidget w in widgets)
			{
				Vector3 center = transform.InverseTransformPoint(w.transform.position);
				Vector3 half = new Vector3(w.width * 0.5f, w.height * 0.5f, 0f);
				min = Vector3.Min(min, center - half);
				max = Vector3.Max(max, center + half);
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			return b;
		}
	}

	/// <summary>Nothing is drawn or touched, so the content is not moved: dragging, scrolling and resetting leave it in place.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
	public void ResetPosition() { }
	public void Press(bool pressed) { }
	public void Drag() { }
	public void Scroll(float delta) { }
}
