/*
 * Shows batting feedback in one of two buttons: messages longer than messageCharacterLimit go to
 * the large-message button, others to the standard one, and the listener reports clicks on either.
 */
using UnityEngine;

public class InGameBattingFeedbackPanel : BasePanel {

	[Header("Large Message")]
	public UIButton largeMessageButton;
	public UILabel largeMessageLabel;

	[Header("Standard Message")]
	public int messageCharacterLimit = 75;
	public UIButton messageButton;
	public UILabel messageLabel;

	public static InGameBattingFeedbackPanel Create() {
		return PanelHelper.Create<InGameBattingFeedbackPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClickListener() {
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(messageButton);
		clickListener.Attach(largeMessageButton);

		return clickListener;
	}

	public void Init(string message) {
		// With the default limit of 75, a 75-character message stays standard and a 76-character
		// one is large.
		bool isLargeMessage = message.Length > messageCharacterLimit;
		messageButton.gameObject.SetActive(!isLargeMessage);
		largeMessageButton.gameObject.SetActive(isLargeMessage);
		if (isLargeMessage) largeMessageLabel.text = message;
		else messageLabel.text = message;
	}
}
