using UnityEngine;

/// <summary>
/// Panel for linking an e-mail account. Each input has a placeholder label that is shown only while
/// that input is empty.
/// </summary>
public class BindEmailPanel : BasePanel
{
	[Header("Buttons")]
	public UIButton		connectButton;
	public UIButton		cancelButton;
	public UIButton		termsButton;
	public UIButton		privacyButton;

	[Header("Inputs")]
	public UIInput		emailInput;
	public UIInput		passwordInput;
	public UIInput		passwordConfirmInput;
	
	[Header("Labels")]
	public UILabel fakeEmailLabel;
	public UILabel fakePasswordLabel;
	public UILabel fakePasswordConfirmlLabel;
	

	public BindEmailPanel()
	{
	}

	// We have to do this here because the onChanged delegates made with NGUI code will throw a
	// null reference exception if they are made anywhere else due to the NGUI code being
	// stripped from the build.
	public static BindEmailPanel Create()
	{
		BindEmailPanel newPanel = PanelHelper.Create<BindEmailPanel>( UIRoot.Scaling.ConstrainedOnMobiles );

		EventDelegate.Add( newPanel.emailInput.onChange, newPanel.OnEmailChange );
		EventDelegate.Add( newPanel.passwordInput.onChange, newPanel.OnPasswordChange );
		EventDelegate.Add( newPanel.passwordConfirmInput.onChange, newPanel.OnPasswordConfirmChange );
		
		return newPanel;	
	}
		
	/// <summary>
	/// Returns a new listener on each call, watching all four buttons.
	/// </summary>
	public ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		
		clickListener.Attach( connectButton );
		clickListener.Attach( cancelButton );
		clickListener.Attach( termsButton );
		clickListener.Attach( privacyButton );
		
		return clickListener;
	}
	
	
	/// <summary>
	/// Shows the placeholder label only while the field is empty, so typing hides it and clearing
	/// the field brings it back.
	/// </summary>
	void OnEmailChange()
	{
		fakeEmailLabel.gameObject.SetActive( string.IsNullOrEmpty( emailInput.value ) );
	}
	
	void OnPasswordChange()
	{
		fakePasswordLabel.gameObject.SetActive( string.IsNullOrEmpty( passwordInput.value ) );
	}

	void OnPasswordConfirmChange()
	{
		fakePasswordConfirmlLabel.gameObject.SetActive( string.IsNullOrEmpty( passwordConfirmInput.value ) );
	}

	// Unregister the uiEvent callbacks
	void OnDestroy()
	{
		// Removes the same delegates that Create added, so the inputs hold no handlers that point
		// at a destroyed panel.
		EventDelegate.Remove( emailInput.onChange, OnEmailChange );
		EventDelegate.Remove( passwordInput.onChange, OnPasswordChange );
		EventDelegate.Remove( passwordConfirmInput.onChange, OnPasswordConfirmChange );
	}
}
