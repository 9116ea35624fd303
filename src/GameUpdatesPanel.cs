/// <summary>
/// Shows a system message: Create loads the GameUpdatesPanel prefab, Init sets the message text,
/// and the listener reports OK-button clicks.
/// </summary>
public class GameUpdatesPanel : BasePanel {
	public UILabel systemMessage;
	public UIButton okButton;

	public static GameUpdatesPanel Create() {
		return PanelHelper.Create<GameUpdatesPanel>("GameUpdatesPanel", UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClicklistener() {
		ClickListener listener = new ClickListener();
		listener.Attach(okButton);

		return listener;
	}

	public void Init(string message) {
		systemMessage.text = message;
	}
}
