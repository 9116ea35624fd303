/*
 * Yes/no prompt panel; the listener returned by CreateClickListener reports clicks on either
 * button to the caller.
 */
using UnityEngine;

public class RateAppPanel : BasePanel
{
	public UIButton yesButton;
	public UIButton noButton;
	
	//*****************************************
	// Overrides
	//*****************************************	
	public static RateAppPanel Create()
	{
		return PanelHelper.Create<RateAppPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}
	
	public ClickListener CreateClickListener()
	{
		ClickListener c = new ClickListener();
		c.Attach(yesButton);
		c.Attach(noButton);
		
		return c;
	}
}
