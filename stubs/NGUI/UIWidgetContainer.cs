// Stand-in for NGUI's UIWidgetContainer: the base of interactive controls and layout containers.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Widget Container")]
public abstract class UIWidgetContainer : MonoBehaviour
{
	/// <summary>The active children, in order: what the layout containers lay out.</summary>
	protected List<Transform> ActiveChildren()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf) list.Add(child);
		}
		return list;
	}
}
