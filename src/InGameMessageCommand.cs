/*
 * Shows a coloured in-game message and finishes once the panel calls back that the message has
 * been displayed, checking once per frame. The panel stays on screen until the command is
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameMessageCommand : TypedBaseCommand<InGameMessageCommand>
{
	public static InGameMessageCommand Create(BaseCommand parent, string theMessage, Color color, bool offsetMessage = false)
	{
		InGameMessageCommand command = InGameMessageCommand.Create (parent);

		command.message = theMessage;
		command.color = color;
		command.offsetMessage = offsetMessage;
		
		return command;
	}
	
	string 				message;
	Color 				color;
	bool 				offsetMessage;

	InGameMessagePanel 	messagePanel;
	
	protected override IEnumerator RunInternal()
	{
		bool messageDisplayed = false;
		// The callback only flips a local flag, which the loop below polls.
		System.Action OnMessageDisplay = ()=>{messageDisplayed = true;};

		this.messagePanel = InGameMessagePanel.Create(this.message, this.color, OnMessageDisplay, this.offsetMessage);

		while(!messageDisplayed)
		{
			yield return null;
		}
	}
	
	protected override void OnDestroy()
	{
		if (this.messagePanel != null)
		{
			this.messagePanel.Destroy();
		}
	}

}
