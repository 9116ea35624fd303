/*
 * Shows the bind-account offer and sends the user either to the email binding flow or to a
 * reminder popup. OnRun registers a next-only nav handle whose Next button starts
 * BindEmailCommand. Cancelling on the panel or inside the email flow shows the reminder, which
 * ends with NotifyComplete. A finished email bind exits the command.
 */
using System.Collections;
using UnityEngine;


public class BindAccountCommand : TypedBaseCommand<BindAccountCommand>
{

	private BindAccountPanel bindPanel = null;
	
	private MenuNavCommand.NavHandle navHandle = new MenuNavCommand.NavHandle();
	
	protected override void OnRun()
	{
		CreateHandle();
		StartCoroutine(OfferReward());
	}

	private IEnumerator OfferReward()
	{
		bindPanel = BindAccountPanel.Create();
		ClickListener click = bindPanel.CreateClicklistener();
		
		yield return StartCoroutine(click);
		GameObject clickTarget = click.Pop();
		if (clickTarget == bindPanel.cancelButton.gameObject)
		{
			// Completion is signaled in the reminder.
			yield return StartCoroutine(BindAccountReminder());
		}
		else
		{
			// Any click other than cancel signals completion directly.
			NotifyComplete();
		}
	}

	private void CreateHandle()
	{
		navHandle = MenuNavCommand.TemplateAllowNextOnly(navHandle);
		navHandle.onNext = OnNextButton;
		navHandle.creator = gameObject.name;
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	private void OnNextButton()
	{
		// The offer panel is destroyed before the email flow starts; OnDestroy checks it for null
		// later.
		bindPanel.Destroy();
		
		BindEmailCommand command = BindEmailCommand.Create(this);
		command.OnComplete += HandleCommandComplete;
		command.Run ();
		
	}
	
	private void HandleCommandComplete(BaseCommand command)
	{
		command.Destroy();
		
		if (command is BindEmailCommand)
		{
			BindEmailCommand bindEmailCommand = command as BindEmailCommand;
			// Only a Canceled result leads to the reminder; any other email result exits the
			// command.
			if (bindEmailCommand.result == BindEmailCommand.Result.Canceled)
			{
				StartCoroutine(BindAccountReminder());
			}
			else
			{
				Exit();
			}
		}
	}

	private IEnumerator BindAccountReminder()
	{
		yield return StartCoroutine(GenericPopupCommand.CreatePopupAndRunCommand(this, "bindAccountReminder", null));
		NotifyComplete();
	}
	
	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
	}
	
	protected override void OnDestroy()
	{
		if (bindPanel != null)
		{
			bindPanel.Destroy();
		}
	}
}
