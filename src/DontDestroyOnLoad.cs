using UnityEngine;

/// <summary>
/// Keeps the GameObject this component is on alive across scene loads.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Awake () {

        // Must be a root object, or Unity does not keep it.
        Object.DontDestroyOnLoad (gameObject);
	
	}
}
