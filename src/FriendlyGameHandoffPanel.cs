/*
 * Shows a friendly-game handoff screen: Create builds the panel, Init puts the opponent's name
 * into the localized "friend.handoff" format string, and the returned listener reports
 * continue-button clicks.
 */
using UnityEngine;

public class FriendlyGameHandoffPanel : BasePanel {

	[Header("Buttons")]
	public UIButton continueButton;

	[Header("Labels")]
	public UILabel opponentName;

	public static FriendlyGameHandoffPanel Create() {
		return PanelHelper.Create<FriendlyGameHandoffPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClicklistener() {
		ClickListener listener = new ClickListener();
		listener.Attach(continueButton);

		return listener;
	}

	public void Init(string opponentName) {
		this.opponentName.text = string.Format(StringTable.GetExpandedString("friend.handoff"), opponentName);
	}
}
