// Stand-in for NGUI's UIWidgetContainer: the base of interactive controls and layout containers.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
