/*
 * Shows a play outcome message panel and finishes running once the panel's callback reports the
 * message has been displayed. The panel itself is kept until this command is destroyed.
 */
using UnityEngine;

using System.Collections;

public class PlayOutcomeMessageCommand : TypedBaseCommand<PlayOutcomeMessageCommand> {
	private PlayOutcomeMessagePanel messagePanel;
	
	private string message;
	
	public static PlayOutcomeMessageCommand Create(BaseCommand parent,
	                                               string theMessage) {
		PlayOutcomeMessageCommand c = Create(parent);
		c.message = theMessage;
		
		return c;
	}
	
	protected override IEnumerator RunInternal() {
		bool messageDisplayed = false;
		messagePanel = PlayOutcomeMessagePanel.Create(message, () => {
			messageDisplayed = true;
		});
		
		// Polls once per frame until the panel's callback sets the flag.
		while (!messageDisplayed) {
			yield return null;
		}
	}
	
	protected override void OnDestroy() {
		if (messagePanel != null) {
			messagePanel.Destroy();
		}
	}
}
