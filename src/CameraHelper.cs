/*
 * Singleton component that switches which layers the NGUI UI camera draws.
 */
using UnityEngine;

public class CameraHelper : MonoBehaviour
{
    private static CameraHelper instance;
    private Camera targetCamera;

    /// <summary>
    /// Caches the camera of the scene's UICamera, registers this component as Instance, and starts
    /// with the Default layer shown.
    /// </summary>
    public void Awake()
    {
        this.targetCamera = (UnityEngine.Object.FindObjectOfType(typeof(UICamera)) as UICamera).GetComponent<Camera>();
        instance = base.gameObject.GetComponent<CameraHelper>();
        this.ToggleUICameraCulling(false);
    }

    /// <summary>
    /// While the game is active, only the two GUI layers render; otherwise Default is drawn as
    /// well.
    /// </summary>
    public void ToggleUICameraCulling(bool isGameActive)
    {
        if (isGameActive)
        {
            this.targetCamera.cullingMask = (1 << LayerMask.NameToLayer("GUIFixedSize")) | (1 << LayerMask.NameToLayer("GUIPixelPerfect"));
        }
        else
        {
            this.targetCamera.cullingMask = (1 << LayerMask.NameToLayer("GUIFixedSize")) | ((1 << LayerMask.NameToLayer("GUIPixelPerfect")) | (1 << LayerMask.NameToLayer("Default")));
        }
    }

    public static CameraHelper Instance
    {
        get
        {
            return instance;
        }
    }
}
