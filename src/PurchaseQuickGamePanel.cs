/*
 * Fills an unlock dialog for a quick game from a QuickGameUnlockResult and exposes its unlock
 * button to a listener.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class PurchaseQuickGamePanel : BasePanel 
{
	public UIButton unlockButton;
	public UILabel title;
	public UILabel message;
	public UILabel unlockLabel;
	public UILabel priceLabel;
	public UISprite currencySprite;

	public static PurchaseQuickGamePanel Create()
	{	
		// Unlike panels created only by type, this one also passes a prefab name.
		PurchaseQuickGamePanel panel = PanelHelper.Create<PurchaseQuickGamePanel>("PurchaseQuickGamePanel", UIRoot.Scaling.ConstrainedOnMobiles);	
		return panel;
	}
	
	public ClickListener CreateClickListener()
	{
		ClickListener c = new ClickListener();
		c.Attach(unlockButton);
		return  c;
	}

	public void Init(QuickGameUnlockResult quickGameUnlock)
	{
		// The description keeps its case. The title and unlock label are upper-cased, and the
		// unlock label puts the name on a second line via "\n".
		SetText(message, quickGameUnlock.description, false);		
		SetText(title, "UNLOCK " + quickGameUnlock.displayName, true);		
		SetText(unlockLabel, "UNLOCK\n" + quickGameUnlock.displayName, true);		
		// The currency sprite is looked up from the unlock's currency type.
		currencySprite.spriteName = AtlasHelper.CurrencyTypeToSpriteName(quickGameUnlock.currency);		
		priceLabel.text = quickGameUnlock.price.ToString();
	}

	void SetText(UILabel label, string text, bool allCaps = true)
	{
		label.text = allCaps ? text.ToUpper() : text; 
	}
}
