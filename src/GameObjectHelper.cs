/*
 * Finds a component of type T on a GameObject or its descendants, optionally including inactive
 * children.
 */
using UnityEngine;

public static class GameObjectHelper
{
	public static T GetComponentInChildren<T>(GameObject root, bool includeInactive=true) where T : Component
	{
		// With includeInactive, only the root is checked here and the children are walked
		// depth-first below. Without it, Unity's own search, which skips inactive objects, handles
		// everything.
		var result = includeInactive ? root.GetComponent<T>() : root.GetComponentInChildren<T>();
		if (result != null || !includeInactive) {
			return result;
		}
		
		var rootTransform = root.transform;
		int numChildren = rootTransform.childCount;
		for (int i = 0; i < numChildren; i++) {
			var child = rootTransform.GetChild(i);
			result = GetComponentInChildren<T>(child.gameObject);
			if (result != null) {
				return result;
			}
		}
		return null;
	}
}
