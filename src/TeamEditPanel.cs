/*
 * Drives an editor for a team's name, city, logo and colors, and it works in two modes. Init with
 * registration data fills the inputs and draws two different random colors. In that mode the logo
 * follows the first letter of the typed name every frame until DisableLogoUpdateFromTeamName is
 * called. Init with an existing TeamSettings shows a rename button instead, paid with a token or
 * with currency depending on the user's balance. A per-frame coroutine enables that button only
 * while the name or city differ from the saved originals. TeamParameters reads the current widget
 * state back into the shared teamSettings object.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class TeamEditPanel : BasePanel
{
  /// <summary>
  /// Plain holder for the values handed out by TeamParameters; the two colors are kept as hex
  /// strings produced by ColorHelper.
  /// </summary>
  public class TeamSettings
  {
    public string teamName = null;
    public string location = null;
    public string logo = null;
    public string primaryColor = null;
    public string secondaryColor = null;
  }

  public UIButton changeLogoButton = null;
  public UIButton alreadyRegisteredButton = null;
  public UIButton saveButton = null;

  public GameObject editButtonsObject;
  public UIButton tokenEditButton = null;
  public UILabel tokenCountLabel = null;

  public UIButton currencyEditButton = null;
  public UILabel currencyCostLabel = null;

  public UIInput teamNameInput = null;
  public UIInput teamCityInput = null;

  public UISprite primaryColorSprite = null;
  public UISprite secondaryColorSprite = null;

  public TeamLogoTexture teamLogoTexture = null;

  /// <summary>
  /// Baseline the rename button compares the inputs against. Both Init overloads and
  /// OnTeamNameSaved set it, and ResetToOriginalValues restores the inputs from it.
  /// </summary>
  public string originalTeamName = null;
  public string originalLocation = null;

  public UIPlayTween playTween = null;

  /// <summary>
  /// Whichever of the token or currency rename button ActivateEditTeamButton showed. It is null
  /// until that method runs, and RefreshEditTeamButton toggles only this one.
  /// </summary>
  private UIButton          currentButton          = null;
  private bool              updateLogoFromTeamName = false;
  /// <summary>
  /// Shared by reference: the registration Init fills it, the settings Init replaces it with the
  /// caller's object, and TeamParameters overwrites its fields and returns this same instance.
  /// </summary>
  public  TeamSettings      teamSettings           = new TeamSettings();

  /// <summary>
  /// Tween group numbers passed to playTween: the first after a rename is saved, the second for the
  /// intro in the registration Init.
  /// </summary>
  public int editTeamNameTweenGroup = 666;
  public int fteIntroTweenGroup     = 51;


  public static TeamEditPanel Create()
  {
    return PanelHelper.Create<TeamEditPanel> (UIRoot.Scaling.ConstrainedOnMobiles);
  }

  public ClickListener CreateClicklistener()
  {
    var clickListener = new ClickListener();
    clickListener.Attach( changeLogoButton );
    clickListener.Attach( alreadyRegisteredButton );
    clickListener.Attach( saveButton );
    clickListener.Attach( tokenEditButton );
    clickListener.Attach( currencyEditButton );
    return clickListener;
  }

  /// <summary>
  /// Refreshes teamSettings from the live widgets before returning it. The logo is the texture's
  /// current sku, including one set by RefreshLogoFromTeamName, and both colors are read from the
  /// sprites as hex.
  /// </summary>
  public TeamSettings TeamParameters
  {
    get
    {
      teamSettings.teamName   = teamNameInput.value;
      teamSettings.location   = teamCityInput.value;
      teamSettings.logo       = teamLogoTexture.sku;
      teamSettings.primaryColor   = ColorHelper.ColorToHex( primaryColorSprite.color );
      teamSettings.secondaryColor = ColorHelper.ColorToHex( secondaryColorSprite.color );
      return teamSettings;
    }
  }

  public void Init( Baseball.DAO.Results.RegistrationDataResult registrationData )
  {
    // Registration mode shows the save button and leaves the rename buttons inactive; the logo
    // coroutine keeps running until updateLogoFromTeamName is cleared.
    alreadyRegisteredButton.isEnabled = false;
    saveButton.gameObject.SetActive( true );

    GenerateTeamParameters( registrationData );
    playTween.tweenGroup = fteIntroTweenGroup;
    playTween.Play(true);
    // Set before the coroutine starts, because its first check would otherwise end it at once.
    updateLogoFromTeamName = true;
    StartCoroutine( RefreshLogoFromTeamName() );
  }

  public void Init( TeamEditPanel.TeamSettings teamParameters )
  {
    alreadyRegisteredButton.isEnabled = false;

    // Keeps the caller's object, so later TeamParameters reads write straight into it.
    teamSettings = teamParameters;
    teamNameInput.value   = originalTeamName = teamSettings.teamName;
    teamCityInput.value   = originalLocation = teamSettings.location;
    ChangeLogo( teamSettings.logo );

    // Edit mode hides save and uses the rename button instead. RefreshEditTeamButton needs
    // currentButton, which ActivateEditTeamButton sets just before it starts.
    saveButton.gameObject.SetActive( false );
    ActivateEditTeamButton();

    StartCoroutine( RefreshEditTeamButton() );
  }

  public void EditTeamName()
  {
    teamNameInput.isSelected = true;
  }

  public void EditCity()
  {
    teamCityInput.isSelected = true;
  }

  public void SetLogo( string sku )
  {
    // Updates both the stored logo and the texture; the texture sku is what TeamParameters later
    // reports.
    teamSettings.logo = sku;
    ChangeLogo( sku );
  }

  public void OnTeamNameSaved()
  {
    // Adopting the current inputs as the new baseline makes RefreshEditTeamButton disable the
    // rename button on its next frame.
    originalTeamName = teamNameInput.value;
    originalLocation = teamCityInput.value;
    playTween.tweenGroup = editTeamNameTweenGroup;
    playTween.Play(true);
    ActivateEditTeamButton();
  }

  public void SetColors( Color primary, Color secondary )
  {
    primaryColorSprite.color   = primary;
    secondaryColorSprite.color = secondary;
  }

  public void ResetToOriginalValues()
  {
    // Once the inputs match the originals again, RefreshEditTeamButton disables the current rename
    // button on the next frame.
    teamNameInput.value = originalTeamName;
    teamCityInput.value = originalLocation;
  }

  public void DisableLogoUpdateFromTeamName()
  {
    // Takes effect at the top of RefreshLogoFromTeamName's next iteration, which then ends; the
    // logo last set stays in place.
    updateLogoFromTeamName = false;
  }

  /////////////////////////////////////////
  /// Private

  private void ActivateEditTeamButton()
  {
    editButtonsObject.SetActive( true );

    // For example, a teamRenameBalance of 2 shows the token button labelled "2", while a balance
    // of 0 shows the currency button with the configured rename price. Both start disabled until a
    // change is detected.
    bool hasTokens = ApplicationSession.Instance.activeUser.balance.teamRenameBalance > 0;
    tokenEditButton.gameObject.SetActive(      hasTokens );
    tokenEditButton.isEnabled = false;
    currencyEditButton.gameObject.SetActive( !hasTokens );
    currencyEditButton.isEnabled = false;
    currentButton = hasTokens ? tokenEditButton : currencyEditButton;

    tokenCountLabel.text    = ApplicationSession.Instance.activeUser.balance.teamRenameBalance.ToString();
    currencyCostLabel.text  = ApplicationSession.Instance.settings.teamRenamePrice.ToString();
  }

  private IEnumerator RefreshEditTeamButton()
  {
    // Runs every frame for as long as the coroutine lives, so the button state follows typing
    // without input events.
    while(true)
    {
      bool nameOrLocationChanged = 
        teamNameInput.value != originalTeamName ||
        teamCityInput.value != originalLocation;
      currentButton.isEnabled = nameOrLocationChanged;
      yield return null;
    }
  }

  private IEnumerator RefreshLogoFromTeamName()
  {
    while(true)
    {
      if( updateLogoFromTeamName == false )
        yield break;

      // An empty name leaves the logo unchanged; this check also guards the index into the first
      // character.
      if( !string.IsNullOrEmpty( teamNameInput.value) )
      {
        // Only letters a to z change the logo; a name starting with a digit or symbol keeps the
        // previous sku. For example "Hawks" gives "TORRIFEN_simple_h".
        var firstLetter = char.ToLower(teamNameInput.value[0]);
        if( firstLetter >= 'a' && firstLetter <= 'z' )
          teamLogoTexture.sku = string.Format( "TORRIFEN_simple_{0}", firstLetter );
      }
      yield return null;
    }
  }

  private void ChangeLogo( string sku )
  {
    teamSettings.logo = sku;
    teamLogoTexture.sku = sku;
  }

  private void PickRandomColors()
  {
    // Secondary starts equal to primary, so the loop draws at least once and repeats until the two
    // colors differ.
    primaryColorSprite.color   = ColorHelper.HexToColor( AppConfigRepository.instance.PickRandomColor );
    secondaryColorSprite.color = primaryColorSprite.color;

    while( secondaryColorSprite.color == primaryColorSprite.color )
    {
      secondaryColorSprite.color = ColorHelper.HexToColor( AppConfigRepository.instance.PickRandomColor );
    }
  }

  private void GenerateTeamParameters( Baseball.DAO.Results.RegistrationDataResult registrationData )
  {
    // The registration values become both the inputs and the originals; teamSettings is then
    // filled from the same values and the freshly drawn colors.
    teamNameInput.value = originalTeamName = registrationData.teamName;
    teamCityInput.value = originalLocation = registrationData.teamLocation;
    ChangeLogo( registrationData.logoSku );

    PickRandomColors();

    teamSettings.teamName   = registrationData.teamName;
    teamSettings.location   = registrationData.teamLocation;
    teamSettings.logo       = registrationData.logoSku;
    teamSettings.primaryColor   = ColorHelper.ColorToHex( primaryColorSprite.color );
    teamSettings.secondaryColor = ColorHelper.ColorToHex( secondaryColorSprite.color );
  }
}
