/*
 * Shows a detail panel for one virtual good with its navigation bar settings, and completes with
 * Result.Purchase once a buy button is clicked. Create sets the item and category that OnRun
 * needs; OnRun then registers the nav handle, builds the panel and starts the click loop. The back
 * button exits with result still None, OnExit removes the nav handle and OnDestroy removes the
 * panel.
 */
using System.Collections;

public class VirtualGoodDetailsCommand : TypedBaseCommand<VirtualGoodDetailsCommand>
{
	public enum Result
	{
		None,
		Purchase
	}
	
	public VirtualGoodDetailsCommand.Result result = VirtualGoodDetailsCommand.Result.None;
	
	private VirtualGoodEntry item;
	private StoreCategory category;
	
	private VirtualGoodDetailPanel virtualGoodDetailsPanel;
	private MenuNavCommand.NavHandle navHandle;
	
	public static VirtualGoodDetailsCommand Create(BaseCommand parent, VirtualGoodEntry item, StoreCategory category)
	{
		VirtualGoodDetailsCommand command = Create(parent);
		command.item = item;
		command.category = category;	
		return command;
	}
	
	protected override void OnRun()
	{
		CreateHandle();
		
		virtualGoodDetailsPanel = VirtualGoodDetailPanel.Create();
		virtualGoodDetailsPanel.Init(item, category);
		
		StartCoroutine(HandleClick());
	}
	
	private IEnumerator HandleClick()
	{
		while (true)
		{
			ClickListener click = virtualGoodDetailsPanel.CreateClicklistener();
			yield return StartCoroutine(click);
			// A new listener is made for each click. Any clicked name containing ButtonBuy, such
			// as ButtonBuyPremium, ends the loop, and all other clicks are ignored.
			if (click.Pop().name.Contains("ButtonBuy")) break;
		}
		result = Result.Purchase;
		NotifyComplete();
	}
	
	private void OnBackButton()
	{
		Exit();
	}
	
	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;
		navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
		navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
		navHandle.currencyDisplay = MenuNavCommand.AllCurrencyFlags;
		navHandle.enabledCurrencyButtons = MenuNavCommand.SoftAndPremium;
		// TemplateStreakTimer's return value replaces navHandle, so the handle registered here is
		// the same one OnExit destroys.
		navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		base.OnExit();
	}

	protected override void OnDestroy ()
	{
		if(virtualGoodDetailsPanel != null)
		{
			virtualGoodDetailsPanel.Destroy();
		}		
	}
	
}
