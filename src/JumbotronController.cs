/*
 * Controls the jumbotron display: either a score animation instantiated under root3D, or a one-off
 * uiCamera render showing the lineup panel, the fixed-size GUI, or neither. PlayAnimation spawns
 * the prefab for an id and records when it ends. Update then switches to the lineup after that
 * time if returnToLineup was requested. At most one animation instance exists, because
 * PlayAnimation stops the previous one before creating another. The UI views are drawn by single
 * Render calls rather than every frame.
 */
using UnityEngine;

public class JumbotronController : MonoBehaviour
{
    public enum AnimationId
    {
        None,
        Error,
        Single,
        Double,
        Triple,
        HomeRun,
        GrandSlam,
    }
    
	const string kJumbotron2DLayerName = "Jumbotron2D";
	const string kJumbotron3DLayerName = "Jumbotron3D";
	
    public GameObject root2D;
    public GameObject root3D;
    public UIRoot uiRoot;
    public Camera uiCamera;
    
    public JumbotronAnimation prefabError;
    public JumbotronAnimation prefabSingle;
    public JumbotronAnimation prefabDouble;
    public JumbotronAnimation prefabTriple;
    public JumbotronAnimation prefabHomeRun;
    public JumbotronAnimation prefabGrandSlam;
    
    public AnimationId activeAnimationId { get; private set; }
    
    /// <summary>
    /// Compared with Time.time, so it is in the same seconds.
    /// </summary>
    float animationEndTime;
    JumbotronAnimation activeAnimation;
    bool returnToLineup;
    BasePanel lineupPanel;

    void Update()
    {
        // ShowLineup stops the animation and clears activeAnimation, so this fires once per
        // animation. When returnToLineup is false, the animation stays until something stops it.
        if(activeAnimation != null && Time.time > animationEndTime && returnToLineup)
        {
            ShowLineup();
        }
    }

    public void SetLineupPanel(BasePanel panel)
    { 
        lineupPanel = panel; 
    }
    
    public void ShowCurrentUI()
    {
        StopAnimation();
        
        // Borrows the GUIFixedSize camera: it renders once into uiCamera's texture, then its
        // target is cleared so it draws to the screen again.
        var fixedCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("GUIFixedSize"));
        root3D.gameObject.SetActive(false);
        fixedCamera.targetTexture = uiCamera.targetTexture;
		fixedCamera.Render();
        fixedCamera.targetTexture = null;
    }
    
    public void ShowLineup()
    {
        StopAnimation();

        // With no panel set, uiCamera renders whatever it already sees.
        if (lineupPanel == null)
        {
            uiCamera.Render();
            return;
        }
        
        // The panel is moved onto uiRoot's layer and under uiRoot so uiCamera draws it. After the
        // render, Hide, parent and layer are restored in reverse order.
        int originalLayer = lineupPanel.gameObject.layer;
		var originalParent = lineupPanel.transform.parent;
        NGUITools.SetLayer(lineupPanel.gameObject, uiRoot.gameObject.layer);
		TransformHelper.AddChildLocal(uiRoot.transform, lineupPanel.transform);
        lineupPanel.Hide(false);
        
        uiCamera.Render();
       	
       	lineupPanel.Hide(true);
		TransformHelper.AddChildLocal(originalParent, lineupPanel.transform);
        NGUITools.SetLayer(lineupPanel.gameObject, originalLayer);
    }
    
    public void PlayAnimation(AnimationId animationId, bool returnToLineup = true)
    {
        StopAnimation();
                
        var animation  = CreateAnimation(animationId);
        
        // An id with no prefab still stops the previous animation, so the screen is left without
        // one.
        if (animation == null)
        {
            return;
        }
        
        activeAnimationId = animationId;
        activeAnimation = animation;
        this.returnToLineup = returnToLineup;
        // For example, if Time.time is 12.0 and the duration is 3.5, the end is 15.5, and Update
        // returns to the lineup on the first frame after that.
        animationEndTime = Time.time + animation.duration;
        root3D.SetActive(true);
    }

    public void StopAnimation()
    {
        if (activeAnimation != null)
        {
			// Unity destroys the object at the end of the frame, but the references are cleared
			// immediately.
			Destroy(activeAnimation.gameObject);
            activeAnimationId = AnimationId.None;
            activeAnimation = null;
            root3D.SetActive(false);
        }
    }
    
    public void TurnScreenOff()
    {
        StopAnimation();
        // Renders uiCamera without moving the lineup panel under uiRoot.
        uiCamera.Render();
    }

    /// <summary>
    /// Reads the prefab without instantiating it, and returns 0 for None or an unassigned prefab.
    /// </summary>
    public float GetDuration(AnimationId animationId)
    {
        var animation = GetAnimationPrefab(animationId);
        
        if (animation != null)
        {
            return animation.duration;
        }
        
        return 0.0f;
    }
    
    JumbotronAnimation CreateAnimation(AnimationId animationId)
    {
        return InstantiateAnimation(GetAnimationPrefab(animationId));
    }
    
    JumbotronAnimation InstantiateAnimation(JumbotronAnimation prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        // NGUITools.AddChild instantiates a copy of the prefab parented under root3D.
        var go = NGUITools.AddChild(root3D, prefab.gameObject);
        return go.GetComponent<JumbotronAnimation>();
    }

    JumbotronAnimation GetAnimationPrefab(AnimationId animationId)
    {
        switch (animationId)
        {
            case AnimationId.Error: return prefabError;
            case AnimationId.Single: return prefabSingle;
            case AnimationId.Double: return prefabDouble;
            case AnimationId.Triple: return prefabTriple;
            case AnimationId.HomeRun: return prefabHomeRun;
            case AnimationId.GrandSlam: return prefabGrandSlam;
        }
        
        // None, and any id not listed, has no prefab.
        return null;
    }
}
