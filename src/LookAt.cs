using UnityEngine;

/// <summary>
/// Also runs in the editor, so facing updates without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class LookAt : MonoBehaviour
{
    public Transform target;				// drop the target into inspector

    void Update()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
    }
}
