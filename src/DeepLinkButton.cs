/*
 * Holds a UI button together with a DeepLink value, and has no behavior of its own.
 */
using UnityEngine;



public class DeepLinkButton : MonoBehaviour
{
    public UIButton button;
    public DeepLink deepLink;
}
