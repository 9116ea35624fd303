/*
 * Renders player portrait textures off screen with a dedicated capture camera. Create queues a
 * request whose pose is derived from the player id, and a single coroutine clones the hidden
 * template avatar. That coroutine poses the clone once per distinct pose and renders every queued
 * request sharing that pose before moving on, so requests are grouped by pose rather than served
 * in arrival order. The component is a lazily created singleton, and the clone is destroyed once
 * the queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Baseball.DAO.Results;

public class PlayerCardCreator : MonoBehaviour
{
    /// <summary>
    /// Depth buffer bit count given to each render texture.
    /// </summary>
    private const int kDepth = 16;
    private static PlayerCardCreator _instance;

    public GameObject avatar;
    public Camera captureCamera;
    public float shadowDistance;

    private int numPoses;
    private bool isPoseLoopActive;
    private List<PlayerCardRequest> requests = new List<PlayerCardRequest>();

    private static readonly string[] animatorStateNames = new string[] {
        "mugshot 1", "mugshot 2", "mugshot 3",
        "mugshot 4", "mugshot 5", "mugshot 6",
        "mugshot 7", "mugshot 8", "mugshot 9" 
    };

    public static PlayerCardCreator instance
    {
        get
        {
            // Loads and instantiates the prefab on first access, or again after OnDestroy has
            // cleared the reference.
            if (_instance == null) {
                var prefab = ResourceLoader.Load<GameObject>("Render/PlayerCardCreator");
                var go = (GameObject)Instantiate(prefab);
                _instance = go.GetComponent<PlayerCardCreator>();
            }
            return _instance;
        }
    }
    
    // The instance is automatically instantiated/destroyed so this may be used
    // to avoid accidentally instantiating it
    public static bool isActive
    {
        get
        {
            return _instance != null;
        }
    }
    
    void Awake()
    {
        // Nine state names, so pose indices run from 0 to 8. The template stays hidden, and only
        // clones made by PoseLoop are shown.
        numPoses = animatorStateNames.Length;
        avatar.SetActive(false);
    }

    public void Create(PlayerBase player, int width, int height, Callback callback)
    {
        QueueRequest(new PlayerCardRequest(player, GetPoseIndex(player), width, height, callback));
    }

    public void Cancel(Callback callback)
    {
        // Drops every still-queued request that has this callback. A texture already delivered is
        // not affected.
        requests.RemoveAll(r => r.callback == callback);
    }
    
    int GetPoseIndex(PlayerBase player)
    {
        // The same player always gets the same pose. For example, id 23 gives 23 % 9 = 5, which is
        // "mugshot 6".
        return (int)(player.id % numPoses);
    }

    void QueueRequest(PlayerCardRequest request)
    {
        requests.Add(request);
         
        // Only one loop runs at a time. Requests added while it runs are picked up by its while
        // check.
        if (!isPoseLoopActive) {
            StartCoroutine(PoseLoop());
        }
    }
     
    IEnumerator PoseLoop()
    {
        var wait = new WaitForEndOfFrame();
        isPoseLoopActive = true;

        var go = (GameObject)Instantiate(avatar);
        go.transform.parent = avatar.transform.parent;
        go.SetActive(true);
        var animator = go.GetComponent<Animator>();
        var avatarAppearance = go.GetComponent<AvatarAppearance>();

        // Wait for render start before we actually set anything.
        yield return wait;
        
        while (requests.Count > 0) {
            int poseIndex = requests[0].poseIndex;
            var stateName = animatorStateNames[poseIndex];
            // Plays the pose at half of its normalized length. The following frame wait lets the
            // animator apply it before anything is rendered.
            animator.Play(stateName, -1, 0.5f);

            // Wait for one render tick to render 
            yield return wait;
           
            // i only advances when nothing is removed, because RemoveAt shifts the next request
            // into slot i.
            for (int i = 0; i < requests.Count;) {
                var r = requests[i];
                if (r.poseIndex == poseIndex) {
                    // One clone is reused for every request, so its appearance must be set before
                    // each render. The texture is handed to the callback and is never destroyed by
                    // this class.
                    avatarAppearance.SetAppearance(r.player);
                    r.callback(CreateTexture(r.width, r.height));
                    requests.RemoveAt(i);
                } else {
                    ++i;
                }
            }

            // Destroy the render texture. Doing this ensures that it will
            // render correctly next time
            Texture rt = CreateTexture(1,1);
            Destroy(rt);
        }

        // Queue is empty, so the clone is removed and the flag cleared; the next QueueRequest
        // starts a fresh loop.
        Destroy(go);
        isPoseLoopActive = false;
    }
     
    Texture CreateTexture(int width, int height)
    {
        var renderTexture = new RenderTexture(width, height, kDepth);

        // Hack to fix shadow buffer resolution on iOS devices
        var originalShadowDistance = QualitySettings.shadowDistance;
        // The global shadow distance is swapped only around this single render and restored right
        // after.
        QualitySettings.shadowDistance = shadowDistance;
        captureCamera.targetTexture = renderTexture;
        captureCamera.Render();
        // Clearing the target after the one manual render keeps the camera from drawing into the
        // returned texture again.
        captureCamera.targetTexture = null;
        QualitySettings.shadowDistance = originalShadowDistance;
        return renderTexture;
    }

    void OnDestroy()
    {
        // Clearing the static lets instance create a fresh copy later.
        _instance = null;
        Destroy(gameObject);
    }

    private class PlayerCardRequest
    {
        public PlayerBase player;
        /// <summary>
        /// Captured at queue time; the pose index is fixed then, and the loop groups requests by
        /// it.
        /// </summary>
        public int width, height;
        public int poseIndex;
        public Callback callback;

        public PlayerCardRequest(PlayerBase player, int poseIndex, int width, int height, Callback callback)
        {
            this.player = player;
            this.width = width;
            this.height = height;
            this.poseIndex = poseIndex;
            this.callback = callback;
        }
    }

    public delegate void Callback(Texture t);
}
