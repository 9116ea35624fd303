using UnityEngine;

using NORBENOR.Data.DataManager;
using NORBENOR.Utils.UI;


/// <summary>
/// Pairs a button with the deep link it opens.
/// </summary>
public class DeepLinkButton : MonoBehaviour
{
    public UIButton button;
    public DeepLink deepLink;
}
