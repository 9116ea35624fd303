using UnityEngine;

public class UserAuthPanel : BasePanel
{
	// Sections
	[Header("Sections")]
	public GameObject inletSection;

	// Buttons
	[Header("Buttons")]
	public UIButton backButton;
	public UIButton loginButton;
	public UIButton gameCenterButton;
	public UIButton googlePlayButton;

	// Inputs
	[Header("Inputs")]
	public UIInput emailInput;
	public UIInput passwordInput;

	// Fake Labels
	[Header("Fake Labels")]
	public UILabel fakeEmailLabel;
	public UILabel fakePasswordLabel;

	public static UserAuthPanel Create()
	{
		UserAuthPanel panel = PanelHelper.Create<UserAuthPanel>(UIRoot.Scaling.ConstrainedOnMobiles);

#if UNITY_IOS
		bool showGoogle = false;
#else
		bool showGoogle = true;
#endif

		panel.gameCenterButton.gameObject.SetActive(!showGoogle);
		panel.googlePlayButton.gameObject.SetActive(showGoogle);

		EventDelegate.Add(panel.emailInput.onChange, panel.OnEmailChange);
		EventDelegate.Add(panel.passwordInput.onChange, panel.OnPasswordChange);

		return panel;
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener listener = new ClickListener();

		listener.Attach(loginButton);
		listener.Attach(backButton);
		listener.Attach(gameCenterButton);
		listener.Attach(googlePlayButton);

		return listener;
	}

	public void HideInlet()
	{
		inletSection.SetActive(false);
	}

	public void ShowInlet()
	{
		inletSection.SetActive(true);
	}

	//= Fake Text Callbacks ============================================================================================

	private void OnEmailChange()
	{
		fakeEmailLabel.gameObject.SetActive(string.IsNullOrEmpty(emailInput.value));
	}

	private void OnPasswordChange()
	{
		fakePasswordLabel.gameObject.SetActive(string.IsNullOrEmpty(passwordInput.value));
	}
}
