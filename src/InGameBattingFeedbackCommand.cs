/*
 * Shows a batting feedback panel with the given message and finishes when the panel's click
 * listener completes; the panel itself is destroyed only when the command is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameBattingFeedbackCommand : TypedBaseCommand<InGameBattingFeedbackCommand>
{
	public static InGameBattingFeedbackCommand Create(BaseCommand parent, string feedbackMessage)
	{
		// Builds through the inherited parent-only Create, then stores the message that
		// RunInternal passes to the panel's Init.
		InGameBattingFeedbackCommand command = InGameBattingFeedbackCommand.Create (parent);
		command.feedbackMessage = feedbackMessage;

		return command;
	}
	
	protected override IEnumerator RunInternal()
	{
		this.battingFeedbackPanel			= InGameBattingFeedbackPanel.Create();
		this.battingFeedbackPanel.Init(feedbackMessage);
		
		ClickListener click = this.battingFeedbackPanel.CreateClickListener();
		yield return StartCoroutine(click);
	}
	
	protected override void OnDestroy()
	{
		if (this.battingFeedbackPanel != null)
		{
			this.battingFeedbackPanel.Destroy();
		}
	}

	InGameBattingFeedbackPanel 	 battingFeedbackPanel;
	string 						feedbackMessage;

}
