/*
 * Shows a player's info screen with a shell panel and an info panel, and stays open until the back
 * handler clears stayInCommand. While it is open, a rename loop waits for the shell's rename click
 * and hides the info panel. It then runs a PlayerRenameCommand with this command's back handler,
 * restores the panel and drops any queued clicks. Roster updates for the same player id replace
 * the stored player. That subscription is added in Create and removed in OnDestroy, which OnExit
 * also calls.
 */
using UnityEngine;
using System.Collections;

public class PlayerInfoCommand : TypedBaseCommand<PlayerInfoCommand>
{
	private Baseball.DAO.Results.PlayerResult	player;
	private PlayerRenameCommand					renameCommand;
	private PlayerShellPanel					playerShellPanel;
	private PlayerInfoPanel						playerPanel;
	private string								teamLogoSku;
	private MenuNavCommand.NavHandle navHandle;
	private bool								stayInCommand 	= true;

	public PlayerInfoCommand () { }
	
	public static PlayerInfoCommand Create (BaseCommand parent, Baseball.DAO.Results.PlayerResult player, string teamLogoSku = "")
	{
		PlayerInfoCommand command = TypedBaseCommand<PlayerInfoCommand>.Create (parent);
		RosterLogic.OnPlayerUpdate += command.OnPlayerUpdate;
		command.player = player;
		
		command.teamLogoSku = teamLogoSku;
		
		return command;
	}
	
	protected override IEnumerator RunInternal ()
	{
		CreateHandle();
		
		playerShellPanel = PlayerShellPanel.Create(player);
		playerShellPanel.InitStandard(StringTable.GetExpandedString("playerinfo.title"));
		// RenameFlow first waits for a rename click before it touches playerPanel, which the next
		// lines create.
		StartCoroutine(RenameFlow());
		
		playerPanel = PlayerInfoPanel.Create();
		playerPanel.Init(player, teamLogoSku);
		
		while ( stayInCommand )
			yield return null;
	}
	
	IEnumerator RenameFlow ()
	{
		ClickListener click = playerShellPanel.GetRenameClickListener();
		
		while ( true )
		{
			yield return StartCoroutine(click);
			
			playerPanel.HidePanelForPlayerRename(true);
			
			// The rename command adds this handler to its own nav back action, so pressing back
			// during a rename also ends this info screen.
			renameCommand = PlayerRenameCommand.Create(this, playerShellPanel, OnBackButton);
			yield return StartCoroutine(renameCommand.RunAndWait());
			renameCommand.Destroy ();
			
			playerPanel.HidePanelForPlayerRename(false);
			
			// Drops clicks that queued up during the rename, so the loop waits for a fresh one.
			click.PopAll();
		}
	}
	
	private void OnPlayerUpdate (Baseball.DAO.Results.PlayerResult result)
	{
		// Updates for other players are ignored. Only a matching id replaces the stored reference.
		if ( player.id != result.id )
			return;
		
		player = result;
	}

	private void OnBackButton()
	{
		stayInCommand	= false;
	}

	private void CreateHandle()
	{
		navHandle					= new MenuNavCommand.NavHandle();
		navHandle.onBack			= OnBackButton;
		navHandle.backButtonState	= MenuNavCommand.ButtonState.Visible;
		navHandle.nextButtonState	= MenuNavCommand.ButtonState.Hidden;
		
		navHandle.currencyDisplay 			= MenuNavCommand.CurrencyFlags.None;
		navHandle.enabledCurrencyButtons	= MenuNavCommand.CurrencyFlags.None;
		
		navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
		
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		
		OnDestroy();

		base.OnExit();
	}
	
	protected override void OnDestroy ()
	{
		RosterLogic.OnPlayerUpdate -= OnPlayerUpdate;
		
		if ( playerShellPanel != null )
		{
			playerShellPanel.Destroy();
		}
		
		if ( playerPanel != null )
		{
			playerPanel.Destroy();
		}
	}
}
