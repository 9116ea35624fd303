/*
 * Keeps an NGUI UIRoot's manual height tied to the screen aspect so the virtual width stays at
 * targetWidth.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class UIRootAdjustment : MonoBehaviour
{
  public static int targetWidth = 1024;
  UIRoot mRoot;

  void Awake()
  {
    mRoot = GetComponent<UIRoot>();
  }

  void Update()
  {
    // E.g. a 1920x1080 screen gives 1024 * 1080 / 1920 = 576.
    mRoot.manualHeight = Mathf.RoundToInt(targetWidth * ((float)Screen.height / Screen.width));
  }

  public static float WidthBasedScreenHeight 
  {
    get { return Screen.height * ((float)targetWidth / Screen.width); }
  }

  public static int RelativeDeviceSize(float size)
  {
    // Converts a size in screen pixels to virtual units; the int cast truncates.
    return (int)((float)targetWidth / Screen.width * size);
  }
}
