/*
 * Shows an error dialog with one or two labelled buttons and stores the action of the button the
 * player picked in result. The Create overloads all reduce to the array form: a single button, a
 * label alone (which gets a Close action), or no label (labelled Close). RunInternal shows the
 * panel, loops on clicks until a choice button is hit, then destroys the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ErrorDialogCommand : TypedBaseCommand<ErrorDialogCommand> {

	private string mainText;
	private string subText;
	private	ErrorDialogConfig.Button[] buttons;
	public ErrorDialogAction result;
	ErrorDialogPanel dialogPanel = null;

	public static ErrorDialogCommand Create(BaseCommand parent, string mainText, string subText, ErrorDialogConfig.Button[] buttons) {
		ErrorDialogCommand newSelf = Create (parent);
		newSelf.mainText = mainText;
		newSelf.subText = subText;
		// The array is cloned so later changes to the caller's array do not alter this dialog's
		// buttons.
		newSelf.buttons = (ErrorDialogConfig.Button[]) buttons.Clone ();
		return newSelf;
	}

	public static ErrorDialogCommand Create(BaseCommand parent, ErrorDialogConfig.Dialog config) {
		return Create (parent, config.mainText, config.subText, config.buttons);
	}

	public static ErrorDialogCommand Create(BaseCommand parent, string mainText, string subText, ErrorDialogConfig.Button button) {
		ErrorDialogConfig.Button[] buttons = { button };
		return Create (parent, mainText, subText, buttons);
	}

	public static ErrorDialogCommand Create(BaseCommand parent, string mainText, string subText, string buttonText) {
		return Create (parent, mainText, subText, new ErrorDialogConfig.Button(ErrorDialogAction.Close, buttonText));
	}

	public static ErrorDialogCommand Create(BaseCommand parent, string mainText, string subText) {
		return Create (parent, mainText, subText, "Close");
	}

	protected override IEnumerator RunInternal () {
		string[] buttonText = new string[buttons.Length];
		for (int i = 0; i < buttons.Length; ++i) {
			buttonText [i] = buttons [i].label;
		}
		dialogPanel = ErrorDialogPanel.Create ();
		dialogPanel.Init (mainText, subText, buttonText);

		ClickListener click = dialogPanel.CreateClickListener ();
		bool allowClose = false;
		while (!allowClose) {
			yield return StartCoroutine (click);
			GameObject clickTarget = click.Pop ();

			//Hack notes - if/when going through localization, please target these strings or use an enum instead
			switch(clickTarget.name)
			{
				case "ButtonLeft":
				case "ButtonCenter":
					// Left and center both map to the first button and right maps to the second,
					// so these indexes follow the order of the buttons array.
					this.result = buttons[0].action;
					allowClose = true;
					break;

				case "ButtonRight":
					this.result = buttons[1].action;
					allowClose = true;
					break;
				// The report button opens the help page and keeps the loop going, so the dialog
				// stays open.
				case "ButtonReport":
					ApplicationLogic.OpenHelpRequestUrl("Error-Dialog");
					break;
			}
		}

		dialogPanel.Destroy();
	}

	protected override void OnDestroy () {
		if (dialogPanel != null) {
			dialogPanel.Destroy ();
		}
	}
}
