/*
 * Forces each NGUI tween in a list into a stopped state at its end.
 */
using System.Collections.Generic;

public class TweenHelper
{
  public static void SkipTweens(List<UITweener> skippableTweens)
  {
    foreach (var item in skippableTweens)
    {
      ResetTweenToEnd(item);
    }
  }

  private static void ResetTweenToEnd(UITweener tween)
  {
    // Reversing first makes ResetToBeginning snap to the end values; disabling then stops further
    // updates.
    tween.PlayReverse();
    tween.ResetToBeginning();
    tween.enabled = false;
  }
}
