/*
 * Sets up the stadium scene and lets console commands toggle parts of it. Init adds mesh colliders
 * with the stands physics material to the stadium's opaque renderers, marks lights under
 * virtualTransform as lightmapped, looks up the jumbotron screen and subscribes to
 * CommandHook.OnCommand; OnDestroy removes that subscription. A "field" command goes through
 * HandleOnCommand to the grass or colliders handler. Each handler parses an on/off argument and
 * assigns the matching property, whose setter walks the scene and then records the new value in
 * its backing field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Field : MonoBehaviour
{
	public Transform virtualTransform;
	public Transform objectRoot;
	public FieldPositions fieldPositions;
	public CameraTransforms cameraTransforms;
	public CameraTransitions cameraTransitions;
	public GameObject stadium;
	public GameObject field;
	public GameObject skybox;
	public GameObject rttRoot;
	public CameraControllerTarget jumbotronScreen;

	static Dictionary<string, int> bgr;
	static Dictionary<string, int> bgs;

	/// <summary>
	/// Starts true and changes only through SetGrassEnabled, so it holds the last value set rather
	/// than the result of scanning the scene.
	/// </summary>
	private bool _grassEnabled = true;
	public bool grassEnabled {
		get { return _grassEnabled; }
		set { SetGrassEnabled(value); }
	}

	private bool _stadiumMeshCollidersEnabled = true;
	public bool stadiumMeshCollidersEnabled {
		get { return _stadiumMeshCollidersEnabled; }
		set { SetStadiumCollidersEnabled(value); }
	}

	public void Init()
	{
		AddMeshColliders();
		MarkLightsAsAlreadyLightmapped();

		// If no object has this name, any value already in jumbotronScreen is kept. If the object
		// exists but lacks the component, the field is overwritten with null and the error below
		// is logged.
		GameObject go = GameObject.Find("JUMBOTRON");
		if (go != null)
		{
			jumbotronScreen = go.GetComponent<CameraControllerTarget>();
		}

		if (jumbotronScreen == null)
		{
			Debug.LogError("Could not find jumbotron screen.");
		}

		// OnDestroy removes this handler, so the static event does not keep calling a destroyed
		// component.
		CommandHook.OnCommand += HandleOnCommand;
	}

	void OnDestroy()
	{
		CommandHook.OnCommand -= HandleOnCommand;
	}
	
	private void MarkLightsAsAlreadyLightmapped()
	{
		// The default GetComponentsInChildren skips inactive objects, so only lights that are
		// active at Init are marked.
		Light[] lights = virtualTransform.GetComponentsInChildren<Light>();
		for(int i = 0; i < lights.Length; i++)
		{
			lights[i].alreadyLightmapped = true;
		}
	}

	private void AddMeshColliders()
	{
		var materialStands = Resources.Load<PhysicMaterial>("PhysicsMaterials/Stands");
		AddMeshColliders(stadium, materialStands);
	}

	private void AddMeshColliders(GameObject go, PhysicMaterial m)
	{
		var renderers = go.GetComponentsInChildren<MeshRenderer>();
		foreach (var r in renderers)
		{
			if (ShouldAddMeshCollider(r))
			{
				var collider = r.gameObject.AddComponent<MeshCollider>();
				collider.sharedMaterial = m;
			}
		}
	}

	private bool ShouldAddMeshCollider(MeshRenderer r)
	{
		// Renderers with no material, no shader, or a shader name containing "Transparent" get no
		// collider; for example, a shader named "Transparent/Diffuse" is skipped.
		return r.sharedMaterial != null && r.sharedMaterial.shader != null && !r.sharedMaterial.shader.name.Contains("Transparent");
	}

	void SetGrassEnabled(bool b)
	{
		// Passing true includes inactive objects, which is needed so that turning grass back on
		// can find the objects an earlier call deactivated.
		var renderers = field.GetComponentsInChildren<Renderer>(true);
		foreach (var r in renderers)
		{
			if (r.sharedMaterial.shader.name == "TORRIFEN/Grass2")
			{
				r.gameObject.SetActive(b);
			}
		}
		_grassEnabled = b;
	}

	void SetStadiumCollidersEnabled(bool b)
	{
		// Only colliders on active objects are found, so colliders under deactivated objects keep
		// their previous enabled state.
		var colliders = stadium.GetComponentsInChildren<MeshCollider>();
		foreach (var collider in colliders)
		{
			collider.enabled = b;
		}
		_stadiumMeshCollidersEnabled = b;
	}

	void HandleOnCommand(string[] tokens)
	{
		// Every subscriber receives every command, so any command whose first token is not "field"
		// is ignored here.
		if (tokens.Length < 1 || tokens[0] != "field")
		{
			return;
		}

		string usage = "usage: field [grass] ...";
		if (tokens.Length < 2)
		{
			Debug.Log(usage);
			return;
		}
		// The subcommand is matched case-insensitively, so "GRASS" behaves like "grass".
		switch (tokens[1].ToLower())
		{
			case "grass":
				HandleGrassCommand(tokens);
				break;
			case "colliders":
				HandleColliderCommand(tokens);
				break;
			default:
				Debug.Log(usage);
				break;
		}
	}

	void HandleGrassCommand(string[] tokens)
	{
		bool b = false;
		if (ParseOnOff(tokens, out b))
		{
			// If the state already matches, the scene walk in the setter is skipped and only a
			// note is logged.
			if (grassEnabled == b)
			{
				Debug.Log("field: isGrassEnabled already " + b);
			}
			else
			{
				grassEnabled = b;
				Debug.Log("field: isGrassEnabled = " + b);
			}
		}
	}

	void HandleColliderCommand(string[] tokens)
	{
		bool b = false;
		if (ParseOnOff(tokens, out b))
		{
			if (stadiumMeshCollidersEnabled == b)
			{
				Debug.Log("field: stadiumMeshCollidersEnabled already " + b);
			}
			else
			{
				stadiumMeshCollidersEnabled = b;
				Debug.Log("field: stadiumMeshCollidersEnabled = " + b);
			}
		}
	}

	/// <summary>
	/// Succeeds only with exactly three tokens: "field grass on" gives value true and returns true.
	/// "field grass" or "field grass maybe" logs usage, sets value false and returns false. The
	/// return value, not value, tells the caller whether to act.
	/// </summary>
	bool ParseOnOff(string[] tokens, out bool value)
	{
		if (tokens.Length < 2)
		{
			value = false;
			return false;
		}

		string usage = string.Format("Usage: {0} {1} [on|off]", tokens[0], tokens[1]);
		if (tokens.Length != 3)
		{
			Debug.Log(usage);
			value = false;
			return false;
		}

		switch (tokens[2].ToLower())
		{
			case "on":
				value = true;
				return true;

			case "off":
				value = false;
				return true;

			default:
				Debug.Log(usage);
				value = false;
				return false;
		}
	}
}
