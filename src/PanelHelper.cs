using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates UI panels from their prefabs under one UI root per scaling style. The roots live under
/// this object, which is kept across level loads, so panels survive scene changes until they are
/// destroyed.
/// </summary>
public class PanelHelper : MonoBehaviour
{
	/// <summary>
	/// Resources folder holding the panel prefabs.
	/// </summary>
	const string kPrefabFolder = "Panels/";

	static PanelHelper instance;

	Dictionary<UIRoot.Scaling, UIRoot> roots = new Dictionary<UIRoot.Scaling, UIRoot>();

	/// <summary>
	/// Created on first use.
	/// </summary>
	public static PanelHelper Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("PanelHelper");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<PanelHelper>();
			}
			return instance;
		}
	}

	/// <summary>
	/// The prefab is named after the panel class.
	/// </summary>
	public static T Create<T>(UIRoot.Scaling scaling) where T : BasePanel
	{
		return Create<T>(typeof(T).Name, scaling);
	}

	/// <summary>
	/// The new panel is named exactly prefabName and placed at the origin of the root for the
	/// given scaling. Returns null when the prefab can't be loaded.
	/// </summary>
	public static T Create<T>(string prefabName, UIRoot.Scaling scaling) where T : BasePanel
	{
		T prefab = Resources.Load(kPrefabFolder + prefabName, typeof(T)) as T;
		if (prefab == null)
		{
			Debug.LogError("Panel prefab not found: " + kPrefabFolder + prefabName);
			return null;
		}

		T panel = (T)Instantiate(prefab);
		Transform t = panel.transform;
		t.parent = Instance.GetRoot(scaling).transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		panel.gameObject.name = prefabName;

		return panel;
	}

	/// <summary>
	/// The local scale that gives an object a world scale equal to its intended local scale,
	/// cancelling its parents' scaling. An axis with no world scale keeps its local scale.
	/// </summary>
	public static Vector3 GetLocalScaleToCancelScaleOffset(Vector3 localScale, Vector3 lossyScale)
	{
		return new Vector3(
			CancelScale(localScale.x, lossyScale.x),
			CancelScale(localScale.y, lossyScale.y),
			CancelScale(localScale.z, lossyScale.z));
	}

	/// <summary>
	/// Destroys every panel under the UI roots; inactive panels go too when includeInactive is
	/// true.
	/// </summary>
	public void RemoveAll(bool includeInactive)
	{
		List<BasePanel> panels = new List<BasePanel>();
		foreach (UIRoot root in roots.Values)
		{
			if (root == null)
			{
				continue;
			}
			foreach (Transform child in root.transform)
			{
				BasePanel panel = child.GetComponent<BasePanel>();
				if (panel != null && (includeInactive || child.gameObject.activeSelf))
				{
					panels.Add(panel);
				}
			}
		}

		foreach (BasePanel panel in panels)
		{
			panel.Destroy();
		}
	}

	static float CancelScale(float local, float lossy)
	{
		if (Mathf.Approximately(lossy, 0f))
		{
			return local;
		}
		return local * local / lossy;
	}

	UIRoot GetRoot(UIRoot.Scaling scaling)
	{
		UIRoot root;
		if (!roots.TryGetValue(scaling, out root) || root == null)
		{
			GameObject go = new GameObject("UI Root (" + scaling + ")");
			go.transform.parent = transform;
			root = go.AddComponent<UIRoot>();
			root.scalingStyle = scaling;
			roots[scaling] = root;
		}
		return root;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
