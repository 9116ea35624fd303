/*
 * Shows an error dialog with a header, a message and a row of one or two buttons, chosen by how
 * many button texts are passed. Awake hides both rows and Init turns on exactly one, so only the
 * chosen layout appears. The click listener covers all three buttons and the report button,
 * whichever row is visible.
 */
using System;
using UnityEngine;

public class ErrorDialogPanel : BasePanel
{
	[Serializable]
	public class Button
	{
		public UIButton button;

		public UILabel label;
	}

	public GameObject oneButtonSection;

	public GameObject twoButtonSection;

	public Button buttonLeft;

	public Button buttonCenter;

	public Button buttonRight;

	public UIButton reportButton;

	public UILabel headerMessage;

	public UILabel errorMessage;

	public static ErrorDialogPanel Create()
	{
		return PanelHelper.Create<ErrorDialogPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClickListener()
	{
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(buttonLeft.button);
		clickListener.Attach(buttonCenter.button);
		clickListener.Attach(buttonRight.button);
		clickListener.Attach(reportButton);
		return clickListener;
	}

	private void Awake()
	{
		oneButtonSection.SetActive(false);
		twoButtonSection.SetActive(false);
	}

	/// <summary>
	/// buttonText must not be null, since its Length is read. The two-button row uses the left and
	/// right buttons and never the center one.
	/// </summary>
	public void Init(string mainText, string subText, string[] buttonText)
	{
		headerMessage.text = mainText;
		errorMessage.text = subText;
		// Zero or one text shows the single button, whose label is set only when a text is given;
		// texts past the second are ignored.
		if (buttonText.Length <= 1)
		{
			if (buttonText.Length == 1)
			{
				SetLabel(buttonCenter, buttonText[0]);
			}
			oneButtonSection.SetActive(true);
			return;
		}
		SetLabel(buttonLeft, buttonText[0]);
		SetLabel(buttonRight, buttonText[1]);
		twoButtonSection.SetActive(true);
	}

	private void SetLabel(Button button, string label)
	{
		button.label.text = label;
	}
}
