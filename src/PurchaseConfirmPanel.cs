/*
 * Confirmation dialog whose listener covers the deny button and the button inside the token accept
 * button.
 */
using UnityEngine;

public class PurchaseConfirmPanel : BasePanel
{
	public UIButton denyButton;
	public TokenButton acceptButton;

	
	//*****************************************
	// Overrides
	//*****************************************
	public static PurchaseConfirmPanel Create()
	{
		return PanelHelper.Create<PurchaseConfirmPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}
	
	public ClickListener CreateClicklistener()
	{
		ClickListener c = new ClickListener();
		c.Attach(denyButton);
		c.Attach(acceptButton.button);
		
		return c;
	}
}
