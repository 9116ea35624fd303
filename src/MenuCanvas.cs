/*
 * Base canvas that stores its index and deep link. Init replaces deepLink with the argument, which
 * is null when omitted, and subclasses can override Init.
 */
using UnityEngine;

public class MenuCanvas : MonoBehaviour
{
	public UIButton viewButton;
    public CanvasButton canvasButton;
    public DeepLink deepLink;

	public int Index { get; protected set; }
		
	public virtual void Init(int index, DeepLink deepLink = null, string assetUrl = "")
	{
		Index = index;
        this.deepLink = deepLink;
	}
}
