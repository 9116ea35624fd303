/*
 * Edits a player's first and last name from inside the player shell. It registers a back-only nav
 * handle that shows the clubhouse currency and opens the rename panel with the selected player's
 * names. It then loops on clicks: the edit buttons start text input, purchase checks funds and
 * sends the rename request, and cancel closes. A click on the shell's rename control while this
 * runs also closes. A successful rename updates the player, refreshes the shell and the balance,
 * and closes; OnDestroy removes the nav handle, the shell click hook and the input listeners.
 */
using UnityEngine;
using System.Collections;
using Baseball.DAO.Results;
using Fabric.Analytics;
using System.Collections.Generic;

public class PlayerRenameCommand : TypedBaseCommand<PlayerRenameCommand>
{
	private PlayerShellPanel			shellPanel;
	private PlayerRenamePanel			renamePanel;
	private MenuNavCommand.NavHandle	navHandle;
	private System.Action				OnBack;

	public PlayerRenameCommand () { }	
	
	public static PlayerRenameCommand Create(BaseCommand parent, PlayerShellPanel shellPanel, System.Action OnBack)
	{
		PlayerRenameCommand command		= TypedBaseCommand<PlayerRenameCommand>.Create(parent);
		command.shellPanel				= shellPanel;
		command.OnBack					= OnBack;
		
		return command;
	}
	
	protected override IEnumerator RunInternal ()
	{
		CreateHandle();
		CreatePanel();
		
		// The click listener and the shell close hook are set up only after the open animation
		// finishes.
		yield return StartCoroutine(renamePanel.OpenPanel());
		
		ClickListener click = renamePanel.CreateClickListener();
		shellPanel.GetRenameClickListener().OnClick	+= OnClose;
		
		while ( true )
		{
			yield return StartCoroutine(click);
			GameObject clickTarget	= click.Pop();
			
			switch ( clickTarget.name )
			{
			case "ButtonEditFirstName":
				renamePanel.StartFirstNameInput();
				break;
			case "ButtonEditLastName":
				renamePanel.StartLastNameInput();
				break;
			case "ButtonPurchase":
				// ChangeName returns to this loop when funds are short or the request fails, so
				// the player can edit and try again.
				yield return StartCoroutine(ChangeName ());
				break;
			case "ButtonCancel":
				yield return StartCoroutine(CloseDown());
				yield break;
			}
		}
	}
	
	private void CreateHandle()
	{
		navHandle	= new MenuNavCommand.NavHandle();
		navHandle	= MenuNavCommand.TemplateAllowBackOnly(navHandle);
		navHandle.currencyDisplay			= MenuNavCommand.CurrencyFlags.Clubhouse;
		navHandle.enabledCurrencyButtons	= MenuNavCommand.CurrencyFlags.None;
		// += adds the caller's back action to whatever onBack the template left in place.
		navHandle.onBack					+= OnBack;
		navHandle = MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	private void CreatePanel()
	{
		renamePanel	= PlayerRenamePanel.Create();
		PlayerResult selected	= shellPanel.SelectedPlayer;
		renamePanel.Init(selected.firstName, selected.lastName);
		
		AttachPanelInputs ();
	}

	private void AttachPanelInputs ()
	{
		// Every change to either field rechecks whether the rename button should be active.
		EventDelegate.Add(renamePanel.firstNameInput.onChange, OnEditName);
		EventDelegate.Add(renamePanel.lastNameInput.onChange, OnEditName);
	}

	private void OnEditName ()
	{
		renamePanel.UpdateRenameButtonActiveState();
	}

	private IEnumerator ChangeName ()
	{
		PlayerRenameDefResult renameDef	= ApplicationSession.Instance.playerRenameDef;
		// Funds are checked locally against the rename definition's price and currency. When they
		// are short, the insufficient-funds flow runs and no request is sent.
		if ( !GameLogic.HasEnoughCurrency (renameDef.price, renameDef.currency) )
		{
			yield return StartCoroutine(ShowInsufficientFunds (renameDef.currency));
			yield break;
		}
		
		PlayerResult selectedPlayer 	= shellPanel.SelectedPlayer;
		string newFirstName				= renamePanel.firstNameInput.value;
		string newLastName				= renamePanel.lastNameInput.value;
		
		RenamePlayerRequest renameRequest = new RenamePlayerRequest();
		renameRequest.args.playerId		= selectedPlayer.id;
		renameRequest.args.firstName	= newFirstName;
		renameRequest.args.lastName		= newLastName;
		
		ExecuteRequestCommand erc		= ExecuteRequestCommand.Create (this, renameRequest, "Renaming player");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		
		if ( erc.result != ExecuteRequestCommand.Result.Success )
		{
			yield break;
		}

		// The player and the balance are updated locally only after the server reports success.
		UpdateSelectedPlayer(selectedPlayer, newFirstName, newLastName);
		
		UserLogic.BalanceUpdate(renameRequest.response.result);

		yield return StartCoroutine(CloseDown ());
	}
	
	private IEnumerator ShowInsufficientFunds (CurrencyType currency)
	{
		InsufficientFundsCommand fundsCommand	= InsufficientFundsCommand.Create(this, currency, (BasePanel)null);
		yield return StartCoroutine(fundsCommand.RunAndWait());
		fundsCommand.Destroy();
	}

	private void UpdateSelectedPlayer (PlayerResult player, string firstName, string lastName)
	{
		// The new names are written into the selected player before the shell is asked to show it.
		Baseball.DAO.Results.PlayerResult renamed	= player;
		renamed.firstName							= firstName;
		renamed.lastName							= lastName;
		
		shellPanel.RenamePlayer(renamed);
	}

	private void OnClose ()
	{
		StartCoroutine(CloseDown());
	}
	
	public IEnumerator CloseDown ()
	{
		// The close animation plays before the input listeners are removed and the panel is
		// destroyed, and Exit comes last.
		yield return StartCoroutine(renamePanel.ClosePanel());
		DetachPanelInputs();
		renamePanel.Destroy();
		Exit();
	}

	private void DetachPanelInputs ()
	{
		EventDelegate.Remove(renamePanel.firstNameInput.onChange, OnEditName);
		EventDelegate.Remove(renamePanel.lastNameInput.onChange, OnEditName);
	}

	private void DestroyHandle ()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
	}
	
	protected override void OnDestroy ()
	{
		DestroyHandle();

		shellPanel.GetRenameClickListener().OnClick	-= OnClose;
		
		// Removes the listeners and the panel if the command is destroyed while they are still
		// referenced.
		if ( renamePanel != null )
		{
			DetachPanelInputs();
			renamePanel.Destroy();
		}
	}
}
