/*
 * Shows a message with a close button. Create builds the panel, Init writes the given text into
 * the label, and CreateClicklistener returns a new listener wired only to closeButton.
 */
using UnityEngine;

/// Screen contents and coding for MessagingPanels
public class MessagingPanel : BasePanel
{
    [Header("Buttons")]
    public UIButton closeButton;

    [Header("Labels")]
    public UILabel message;

    public static MessagingPanel Create()
    {
        return PanelHelper.Create<MessagingPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener c = new ClickListener ();
        c.Attach(closeButton);
        return c;
    }

    public void Init (string message)
    {
        this.message.text = message;
    }
}
