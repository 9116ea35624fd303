/*
 * Two-option dialog offering a normal or a quick game, with text supplied by the caller.
 */
using UnityEngine;

public class QuickGameChoicePanel : BasePanel 
{
	public GameObject noClick;
	public UIButton normalGameButton;
	public UIButton quickGameButton;
	public UILabel title;
	public UILabel message;
	public UILabel normalGameButtonLabel;
	public UILabel quickGameButtonLabel;
	
	public static QuickGameChoicePanel Create()
	{	
		QuickGameChoicePanel panel = PanelHelper.Create<QuickGameChoicePanel>("QuickGameChoicePanel", UIRoot.Scaling.ConstrainedOnMobiles);	
		return panel;
	}
	
	public ClickListener CreateClickListener()
	{
		ClickListener c = new ClickListener();
		c.Attach(normalGameButton);
		c.Attach(quickGameButton);
		// noClick is attached as well, so clicks on it reach the listener alongside the two
		// buttons.
		c.Attach(noClick);
		return  c;
	}
	
	public void Init(string normalGameButtonlabel, string quickGameButtonLabel, string message, string title)
	{
		// Only the message keeps its case; the title and both button labels are upper-cased.
		SetText(this.message, message, false);		
		SetText(this.title, title, true);		
		SetText(normalGameButtonLabel, normalGameButtonlabel, true);		
		SetText(this.quickGameButtonLabel, quickGameButtonLabel, true);
	}
	
	void SetText(UILabel label, string text, bool allCaps = true)
	{
		label.text = allCaps ? text.ToUpper() : text; 
	}
}
