/*
 * Keeps a label showing the user's VIP level. Awake subscribes to the static
 * UserLogic.OnUserUpdate event and sets the text, and each user update rewrites it.
 */
using UnityEngine;

public class VIPIndicator : MonoBehaviour
{
    [Header("Labels")]
    public UILabel vipLevel;

    [Header("Sprites")] 
    public UISprite spriteUsedForStretch;

    private void Awake()
    {
        SubscribeToUserUpdate();
        UpdateLevel();
    }

    /// <summary>
    /// Optionally retargets the stretch sprite's left anchor to another object's transform.
    /// </summary>
    public void Init(GameObject stretchObject = null)
    {
        if (stretchObject != null)
        {
            spriteUsedForStretch.leftAnchor.target = stretchObject.transform;
        }
    }

    public void UpdateLevel()
    {
        vipLevel.text = VIPLogic.VIPLevelString;
    }

    void SubscribeToUserUpdate()
    {
        UserLogic.OnUserUpdate += OnUserUpdate;
    }

    void UnsubscribeFromUserUpdate()
    {
        UserLogic.OnUserUpdate -= OnUserUpdate;
    }

    void OnUserUpdate(User u)
    {
        UpdateLevel();
    }

    /// <summary>
    /// Unsubscribing is needed because the static event would otherwise keep calling into this
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        UnsubscribeFromUserUpdate();
    }
}
