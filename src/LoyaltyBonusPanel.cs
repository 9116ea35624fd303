/*
 * Panel holding an email input with submit and cancel buttons. CreateClicklistener attaches only
 * the two buttons, and nothing in this class reads the input's text.
 */
using UnityEngine;

public class LoyaltyBonusPanel : BasePanel 
{
    public UIButton submitButton;
    public UIButton cancelButton;
    public UIInput emailInput;

    public static LoyaltyBonusPanel Create()
    {
        var panel = PanelHelper.Create<LoyaltyBonusPanel>(UIRoot.Scaling.ConstrainedOnMobiles);

        return panel;
    }

    public new ClickListener CreateClicklistener()
    {
        var clickListener = new ClickListener();
        clickListener.Attach(submitButton);
        clickListener.Attach(cancelButton);
        return clickListener;
    }
}
