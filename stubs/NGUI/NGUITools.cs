// Stand-in for NGUI's NGUITools: helpers to add children, switch objects and layers, find the UI camera and play UI sounds.
using UnityEngine;

public static class NGUITools
{
	static float mSoundVolume = 1f;
	static AudioSource mAudioSource;

	public static float soundVolume
	{
		get { return mSoundVolume; }
		set { mSoundVolume = Mathf.Clamp01(value); }
	}

	/// <summary>Instantiates the prefab as a child of parent, on the parent's layer, with a reset local transform.</summary>
	public static GameObject AddChild(this GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Deactivates the object, or activates it; when activated and all its children are off, the children are activated the same way.</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i));
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null) return;
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}

	/// <summary>Colliders are not sized to widgets here; there is no touch hit-testing.</summary>
	public static void AddWidgetCollider(GameObject go) { }
	public static void UpdateWidgetCollider(GameObject go, bool considerInactive) { }

	/// <summary>The camera drawing the layer: the main camera if it does, else the first such camera, else null.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0) return main;
		foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera cam = o as Camera;
			if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		}
		return null;
	}

	/// <summary>Plays the clip once at soundVolume on a shared UI audio source; nothing when muted.</summary>
	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null || mSoundVolume <= 0.01f) return null;
		if (mAudioSource == null)
		{
			GameObject go = new GameObject("UI Sound");
			Object.DontDestroyOnLoad(go);
			mAudioSource = go.AddComponent<AudioSource>();
		}
		mAudioSource.volume = mSoundVolume;
		mAudioSource.PlayOneShot(clip);
		return mAudioSource;
	}
}
