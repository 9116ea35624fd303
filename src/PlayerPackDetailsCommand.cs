/*
 * Shows details for one player pack and waits for its buy button. A buy click sets result to
 * Purchase and notifies completion, while the back button exits with result left at None. OnRun
 * registers a nav handle that shows all currencies with soft and premium buttons enabled, creates
 * the detail panel from the entry's pack and starts the click loop. Exit removes the nav handle,
 * and destroy removes the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gamelogic.Extensions;
using System.Linq;
using Fabric.Analytics;

public class PlayerPackDetailsCommand : TypedBaseCommand<PlayerPackDetailsCommand>
{
	public enum Result
	{
		None,
		Purchase
	}

	public Result 						result;

	private PlayerPackEntry					item;
	private PlayerPackDetailPanel			playerPackDetailPanel;
	
	private MenuNavCommand.NavHandle		navHandle;

	
	public static PlayerPackDetailsCommand Create(BaseCommand parent, PlayerPackEntry item)
	{
		PlayerPackDetailsCommand command = TypedBaseCommand<PlayerPackDetailsCommand>.Create(parent);
		
		command.item 	= item;
		
		return command;
	}

	protected override void OnRun()
	{
		CreateHandle();
		
		playerPackDetailPanel = PlayerPackDetailPanel.Create();
		playerPackDetailPanel.Init( item.playerPack );

		StartCoroutine(HandleClick());
	}

	IEnumerator HandleClick()
	{
		while ( true )
		{
			// A new listener is created for each click. Any target whose name does not contain
			// ButtonBuy is ignored.
			ClickListener click = playerPackDetailPanel.CreateClicklistener();
		
			yield return StartCoroutine(click);
			
			GameObject clickTarget = click.Pop();
			
			if ( clickTarget.name.Contains("ButtonBuy") )
				break;
		}

		// This is reached only after a buy click; the back path never sets result.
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
		
		navHandle.onBack			= OnBackButton;
		navHandle.backButtonState	= MenuNavCommand.ButtonState.Visible;
		navHandle.nextButtonState	= MenuNavCommand.ButtonState.Hidden;
		
		navHandle.currencyDisplay 			= MenuNavCommand.AllCurrencyFlags;
		navHandle.enabledCurrencyButtons	= MenuNavCommand.SoftAndPremium;
		
		navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
		
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);

		base.OnExit();
	}

	protected override void OnDestroy()
	{
		if ( playerPackDetailPanel != null )
		{
			playerPackDetailPanel.Destroy();
		}
	}
}
