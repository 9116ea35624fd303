/*
 * Runs the settings screen. Init copies the stored volumes and toggle states from OptionsLogic
 * into the sliders and toggles, fills the labels and then subscribes the change handlers. A
 * slider's volume is saved once a drag finishes. A toggle change saves the on or off state and
 * either enables the matching slider or greys it out. CreateClickListener wires the account, help,
 * legal, store-platform and loyalty buttons, and OnDestroy removes the four handlers that Init
 * added.
 */
using System.Collections.Generic;
using UnityEngine;

/// Screen contents and coding for OptionsPanel
public class OptionsPanel : BasePanel
{
	public UIButton restoreAccountButton;
	public UIButton bindEmailButton;
    public UIButton logoutButton;
    public UIButton helpButton;
    public UIButton privacyButton;
    public UIButton termsButton;
    public UIButton swingtrainingButton;
    public UIButton contactButton;
    public UIButton gameCenterButton;
    public UIButton googlePlayButton;
    public UIButton loyaltyBonusButton;
    
    [Space]
    public UISlider soundVolumeSlider;
    public UISlider musicVolumeSlider;

    [Space]
    public UIToggle soundVolumeToggle;
    public UIToggle musicVolumeToggle;

    [Space]
    public UILabel musicVolumeLabel;
    public UILabel soundVolumeLabel;
    public UILabel accountSettingsLabel;
    [Space]
    public UILabel versionLabel;
    public UILabel userId;

    public Color sliderActiveColor = Color.green;
    public Color sliderInactiveColor = Color.grey;

    public static OptionsPanel Create()
	{
		return PanelHelper.Create<OptionsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public void Init()
	{
		float sfxVolume = OptionsLogic.GetSoundVolume();
		float musicVolume = OptionsLogic.GetMusicVolume();
		bool sfxToggled = OptionsLogic.GetSoundToggled();
		bool musicToggled = OptionsLogic.GetMusicToggled();
        
		soundVolumeSlider.value = sfxVolume;
		musicVolumeSlider.value = musicVolume;
		soundVolumeToggle.value = sfxToggled;
		musicVolumeToggle.value = musicToggled;

        RefreshLabels();

		// Subscribed after the stored values are assigned, so loading them does not call back into
		// OptionsLogic.
		soundVolumeSlider.onDragFinished += OnSoundVolumeSlider;
		musicVolumeSlider.onDragFinished += OnMusicVolumeSlider;
        
        EventDelegate.Add(soundVolumeToggle.onChange, OnSoundVolumeToggled);
        EventDelegate.Add(musicVolumeToggle.onChange, OnMusicVolumeToggled);

        RefreshLoyaltyButton();

        bool isApple = false;
        gameCenterButton.gameObject.SetActive(isApple);
        googlePlayButton.gameObject.SetActive(!isApple);
	}

	public ClickListener CreateClickListener()
	{
		ClickListener c = new ClickListener ();
		c.Attach(restoreAccountButton);
		c.Attach(logoutButton);
        c.Attach(bindEmailButton);
        c.Attach(swingtrainingButton);
        c.Attach(helpButton);
        c.Attach(privacyButton);
        c.Attach(termsButton);
        c.Attach(contactButton);
        c.Attach(gameCenterButton);
        c.Attach(googlePlayButton);
        c.Attach(loyaltyBonusButton);
        return c;
	}

	/// <summary>
	/// A bound account gets the saved-account text with its email, and the bind and restore buttons
	/// are disabled. An unbound account gets the save-account prompt, and both buttons are enabled.
	/// </summary>
	public void RefreshLabels()
    {
	    musicVolumeLabel.text = BaseballStrings.optionsMusicVolume;
	    soundVolumeLabel.text = BaseballStrings.optionsSoundVolume;
	    
	    bool isAccountBound = UserLogic.IsAccountBound;
	    accountSettingsLabel.text = AccountSettings(isAccountBound);
	    // The empty-string default means a missing key shows a blank label instead of failing.
	    userId.text = PlayerPrefs.GetString("user.id", string.Empty); 

	    bindEmailButton.isEnabled = !isAccountBound;
	    restoreAccountButton.isEnabled = !isAccountBound;
	    
	    RefreshVersionNumber();
	}

	/// <summary>
	/// Runs in the editor read the version from EnvironmentConfig; other runs use
	/// TORRIFENAndroidUtilities.FullVersion.
	/// </summary>
	private void RefreshVersionNumber()
	{
		string version = string.Empty;
		
		if (Application.isEditor)
		{
			version = EnvironmentConfig.instance.versionNumber;
		}
		else
		{
			version = TORRIFENAndroidUtilities.FullVersion;
		}		
		
		versionLabel.text = version;
	}

	/// <summary>
	/// Stays enabled only until the active user's result marks the loyalty reward as granted.
	/// </summary>
	public void RefreshLoyaltyButton()
    {
	    loyaltyBonusButton.isEnabled = !ApplicationSession.Instance.activeUser.userResult.isLoyaltyRewardGranted;
    }
	
	/// <summary>
	/// Saves once when a drag finishes, not on every value change during the drag.
	/// </summary>
	void OnMusicVolumeSlider()
	{
		OptionsLogic.SetMusicVolume (musicVolumeSlider.value);
	}
	
	void OnSoundVolumeSlider()
	{
		OptionsLogic.SetSoundVolume(soundVolumeSlider.value);
	}

    /// <summary>
    /// Turning the toggle off disables the slider, deactivates the thumb object (reached through
    /// its BoxCollider2D) so it can't be dragged, and tints the foreground with
    /// sliderInactiveColor. Turning it on reverses all three.
    /// </summary>
    void OnMusicVolumeToggled()
    {
        OptionsLogic.ToggleMusic(musicVolumeToggle.value);
        musicVolumeSlider.enabled = musicVolumeToggle.value;
        musicVolumeSlider.thumb.GetComponent<BoxCollider2D>().gameObject.SetActive(musicVolumeToggle.value);
        musicVolumeSlider.foregroundWidget.GetComponent<UISprite>().color = musicVolumeToggle.value ? sliderActiveColor : sliderInactiveColor;
    }

	/// <summary>
	/// Same steps as OnMusicVolumeToggled, applied to the sound slider.
	/// </summary>
	void OnSoundVolumeToggled()
    {
        OptionsLogic.ToggleSound(soundVolumeToggle.value);
        soundVolumeSlider.enabled = soundVolumeToggle.value;
        soundVolumeSlider.thumb.GetComponent<BoxCollider2D>().gameObject.SetActive(soundVolumeToggle.value);
        soundVolumeSlider.foregroundWidget.GetComponent<UISprite>().color = soundVolumeToggle.value ? sliderActiveColor : sliderInactiveColor;
    }

	/// <summary>
	/// The saved-account string is a format string, and the active user's email fills its
	/// placeholder.
	/// </summary>
	string AccountSettings (bool isAccountBound)
	{
		if (isAccountBound) 
		{
			return string.Format (StringTable.GetExpandedString ("options.accountSaved"), ApplicationSession.Instance.activeUser.email);
		}
		
		return StringTable.GetExpandedString ("options.saveAccount");
	}
	
	/// <summary>
	/// Removes exactly the four handlers that Init added.
	/// </summary>
	void OnDestroy()
	{
        soundVolumeSlider.onDragFinished -= OnSoundVolumeSlider;
        musicVolumeSlider.onDragFinished -= OnMusicVolumeSlider;
        
        EventDelegate.Remove(soundVolumeToggle.onChange, OnSoundVolumeToggled);
        EventDelegate.Remove(musicVolumeToggle.onChange, OnMusicVolumeToggled);
    }
}
