// Stand-in for NGUI's UIWrapContent: keeps a scroll view's children in a row of fixed-size items.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Wrap Content")]
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	/// <summary>Orders the children by name and places them itemSize apart: down for a vertical scroll view, else to the right.</summary>
	public void SortAlphabetically()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) children.Add(transform.GetChild(i));
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		bool vertical = scrollView != null && scrollView.movement == UIScrollView.Movement.Vertical;
		for (int i = 0; i < children.Count; ++i)
		{
			Vector3 pos = children[i].localPosition;
			if (vertical) { pos.x = 0f; pos.y = -i * itemSize; }
			else { pos.x = i * itemSize; pos.y = 0f; }
			children[i].localPosition = pos;
		}
	}
}
