/*
 * Wraps a first-time tutorial overlay with one click target and two messages. Each message is
 * shown by playing its tween forward and hidden by deactivating the tween's GameObject instead of
 * reversing the tween.
 */
using UnityEngine;

public class InGameSimulationFTEPanel : BasePanel
{
    public GameObject clickObject;
    public UIPlayTween welcomeTween;
    public UIPlayTween awayFirstTween;

    public static InGameSimulationFTEPanel Create()
    {
        return PanelHelper.Create<InGameSimulationFTEPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public ClickListener CreateClickListener()
    {
        // Only the single clickObject is reported to the caller.
        var listener = new ClickListener();
        listener.Attach(clickObject);
        return listener;
    }

    public void ShowWelcomeMessage()
    {
        welcomeTween.Play(true);
    }

    public void HideWelcomeMessage()
    {
        welcomeTween.gameObject.SetActive(false);
    }

    public void ShowAwayFirstMessage()
    {
        awayFirstTween.Play(true);
    }

    public void HideAwayFirstMessage()
    {
        awayFirstTween.gameObject.SetActive(false);
    }
}
