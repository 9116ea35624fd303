// Stand-in for NGUI's UIDrawCall: the render queue a batch of widgets is drawn with.
using UnityEngine;

[AddComponentMenu("NGUI/Internal/Draw Call")]
public class UIDrawCall : MonoBehaviour
{
	public int renderQueue = 3000;
}
