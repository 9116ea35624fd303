/*
 * Account binding panel with a single cancel button, created through PanelHelper and exposed
 * through a ClickListener.
 */
using UnityEngine;

public class BindAccountPanel : BasePanel
{
    public static BindAccountPanel Create()
    {
        return PanelHelper.Create<BindAccountPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public UIButton cancelButton;

    public ClickListener CreateClicklistener()
    {
        var click = new ClickListener();
        click.Attach(cancelButton);
        return click;
    }
}
