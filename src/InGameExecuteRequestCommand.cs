/*
 * Runs a server request as a child command and, when it does not succeed, asks the player with a
 * choice dialog whether to retry or go back. Retry runs a fresh request command with the same
 * request and message, while declining sets CommandResult to Failure and exits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameExecuteRequestCommand : TypedBaseCommand<InGameExecuteRequestCommand>
{
	public enum Result
	{
		Success,
		Failure,
	}
	
	/// <summary>
	/// Never set on success: the property starts as Success, the first enum value, so only the
	/// decline path changes it.
	/// </summary>
	public InGameExecuteRequestCommand.Result CommandResult { get; private set; }
	
	Request request;
	string message;
	ExecuteRequestCommand erc;
	ConfirmationCommand confirmCommand;

	public static InGameExecuteRequestCommand Create(BaseCommand parent, Request request, string message)
	{
		InGameExecuteRequestCommand command = InGameExecuteRequestCommand.Create (parent);
		command.request = request;
		command.message = message;

		return command;
	}
	
	protected override void OnRun()
	{
		Execute();
	}
	
	void Execute()
	{
		this.erc = ExecuteRequestCommand.Create(this, this.request, this.message);
		this.erc.OnComplete += HandleOnComplete;
		this.erc.Run();
	}
	
	void HandleOnComplete (BaseCommand command)
	{
		switch (this.erc.result)
		{
		case ExecuteRequestCommand.Result.Success:			Exit();														break;
		// Any result other than Success, whatever its cause, leads to the retry prompt.
		default:											StartCoroutine(UserWarning());								break;
		}
		
	}
	
	IEnumerator UserWarning()
	{
		Dictionary< string, string > buttonLabels = new Dictionary< string, string >();
		buttonLabels.Add(ConfirmationPanel.kNoLabel	 , "inGameERC.menu" );
		buttonLabels.Add(ConfirmationPanel.kYesLabel , "inGameERC.retry");

		ConfirmationCommand confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Choice, buttonLabels, StringTable.GetExpandedString("inGameERC.messsage"), StringTable.GetExpandedString("inGameERC.title"));
		yield return StartCoroutine(confirmCommand.RunAndWait());
		
		confirmCommand.Destroy();		
		// Yes is the button carrying the retry label, so a Yes answer starts the request again and
		// the cycle repeats until success or a No.
		if (confirmCommand.Result == ConfirmationCommand.ConfirmationResult.Yes)
		{
			Execute();
		}
		else 
		{		
			this.CommandResult = Result.Failure;
			Exit();
		}
	}
	
	protected override void OnDestroy()
	{
		if (this.erc != null)
		{
			this.erc.OnComplete -= HandleOnComplete;
			this.erc.Destroy();
		}
	}
}
