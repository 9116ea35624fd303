/*
 * Builds the connection-lost panel through PanelHelper and hands its only button, retry, to a new
 * ClickListener so the caller can react to the tap.
 */
using UnityEngine;

public class ConnectionLostPanel : BasePanel
{
    public UIButton retryButton;

    static public ConnectionLostPanel Create()
    {
        ConnectionLostPanel panel = PanelHelper.Create<ConnectionLostPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClickListener() {
        ClickListener list = new ClickListener();
        list.Attach(retryButton);
        return list;
    }

}
