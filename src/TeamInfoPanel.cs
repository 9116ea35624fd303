/*
 * Base panel that shows a team's logo, level and record, a league or non-league name block, and
 * clubhouse details from a TeamInfoResult. Init optionally starts the intro tween, then fills each
 * section from the result's team in turn. Subclasses decide, through canViewClubhouse and
 * canPromoteOrDemote, whether the clubhouse button and the promote/demote controls may appear.
 * Both flags default to false, which hides those controls. The coroutine methods play tween groups
 * on the shared playTween and wait for them, so callers can sequence transitions.
 */
using System;
using System.Collections;
using UnityEngine;
using Baseball.DAO.Results;
using TORRIFEN.Extensions;

public abstract class TeamInfoPanel : BasePanel
{
  [Header("Locators")]
  public GameObject promotionLocator = null;

  [Header("Buttons")]
  public UIButton viewLineupButton = null;
  public UIButton closeButton      = null;
  public UIButton clubhouseButton  = null;

  [Header("Shared")]
  public UILabel level        = null;
  public UILabel games        = null;
  public UILabel winPercentage = null;
  public UILabel last10       = null;
  public UILabel streak       = null;
  public TeamLogoTexture teamLogoTexture    = null;
  public TeamLogoTexture teamLogoWatermark  = null;

  [Header("Leagues")]
  public GameObject leaguesParent                = null;
  public UILabel teamNameLeagues                 = null;
  public UILabel teamLocationLeagues             = null;
  public UILabel leagueStanding                  = null;
  public LeagueLogoEntryLocator leagueLogoEntry  = null;

  [Header("Non-Leagues")]
  public GameObject nonLeaguesParent = null;
  public UILabel teamName            = null;
  public UILabel teamLocation        = null;

  [Header("Clubhouse")]
  public GameObject clubhouseButtonSection = null;
  public GameObject clubhouseInfoSection   = null;
  public UIButton promoteButton            = null;
  public UIButton demoteButton             = null;
  public UILabel memberTypeLabel           = null;
  public UILabel clubhouseName             = null;

  /// <summary>
  /// Tween group numbers that select which tweens playTween runs in the coroutine methods below.
  /// </summary>
  public int panelFadeOutTweenGroup = 1;
  public int introTweenGroup        = 10;
  public int exitTweenGroup         = 20;
  [Header("Tweens")]
  public UIPlayTween playTween      = null;

  /// <summary>
  /// Single listener returned by CreateClickListener; it is protected, so subclasses can attach
  /// their own controls to it.
  /// </summary>
  protected ClickListener c = new ClickListener();
  /// <summary>
  /// Set by subclasses; while false, SetClubhouseButton and CanAdmin keep the related controls
  /// hidden.
  /// </summary>
  protected bool canViewClubhouse   = false;
  protected bool canPromoteOrDemote = false;

  protected TeamInfoPanel() : base()
  { 
  }

  /// <summary>
  /// Virtual, so a subclass can override it to attach further controls to c.
  /// </summary>
  public virtual ClickListener CreateClickListener()
  {
    c.Attach( viewLineupButton );
    c.Attach( closeButton );
    c.Attach( clubhouseButton );
    c.Attach( promoteButton );
    c.Attach( demoteButton );

    return c;
  }

  void Awake()
  {
  }

  /// <summary>
  /// With playIntro false, only the data is refreshed and no tween starts.
  /// </summary>
  public virtual void Init( TeamInfoResult teamInfo, bool playIntro = true )
  {
    if( playIntro )
      Intro();

    TeamResult team = teamInfo.team;

    SetTeamLogos( team );
    SetTeamData( team );
    SetLeagueMember( team );
    SetClubhouse( team );
  }

  ///

  public IEnumerator RevealPromotion()
  {
    yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish(  playTween, exitTweenGroup, AnimationOrTween.Direction.Forward ) );
  }

  public IEnumerator HidePromotion()
  {
    yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish(  playTween, introTweenGroup, AnimationOrTween.Direction.Forward ) );
  }

  public IEnumerator FadeOut()
  {
    yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, panelFadeOutTweenGroup, AnimationOrTween.Direction.Forward ) );
  }

  /// <summary>
  /// The fade group is started without waiting, so it runs alongside the exit group; the coroutine
  /// ends when the exit group finishes.
  /// </summary>
  public IEnumerator CloseDown()
  {
    PlayTweenHelper.PlayTweenGroup( playTween, panelFadeOutTweenGroup, AnimationOrTween.Direction.Forward );
    yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish(  playTween, exitTweenGroup, AnimationOrTween.Direction.Forward ) );
  }

  /// 

  private void Intro()
  {
    PlayTweenHelper.PlayTweenGroup( playTween, introTweenGroup, AnimationOrTween.Direction.Forward );
  }

  /////

  private void SetTeamLogos( TeamResult team )
  {
    SetSku(teamLogoTexture,   team.logoSku);
    SetSku(teamLogoWatermark, team.logoSku);
  }

  private void SetTeamData( TeamResult team )
  {
    // Each stat's text comes from UserLogic over team.stats, and SetLabel skips any label that is
    // not assigned.
    SetLabel(level,         team.level.ToString());
    SetLabel(games,         UserLogic.GamesPlayed( team.stats ) );
    SetLabel(winPercentage, UserLogic.WinPercentage( team.stats ) );
    SetLabel(streak,        UserLogic.TeamStreak( team.stats ) );
    SetLabel(last10,        UserLogic.LastTenGames( team.stats ) );
  }

  private void SetLeagueMember( TeamResult team )
  {
    // A non-null leagueDivision marks a league team; exactly one of the two name blocks is left
    // active.
    bool isLeagueTeam = team.leagueDivision != null;

    if(isLeagueTeam)
      SetLeague( team );
    else
      SetNonLeague( team );

    leaguesParent.SetActive( isLeagueTeam );
    nonLeaguesParent.SetActive( !isLeagueTeam );
  }

  private void SetLeague( TeamResult team )
  {
    SetLabel( teamNameLeagues,     team.name.ToUpper() );
    // A missing group position is passed on as 0.
    SetLabel( leagueStanding,      team.leagueGroupPosition.GetValueOrDefault(0).Ordinal(true).ToString() );

    SetLeagueLogoTexture( team.leagueDivision.GetValueOrDefault(LeagueDivision.None) );
    // The location is uppercased only when present, so a null location reaches SetLocation and
    // hides the label.
    SetLocation( teamLocationLeagues, team.location != null ? team.location.ToUpper() : null );
  }

  private void SetNonLeague( TeamResult team )
  {
    SetLabel( teamName,     team.name.ToUpper() );
    SetLocation( teamLocation, team.location != null ? team.location.ToUpper() : null );
  }

  private void SetLabel( UILabel label, string text )
  {
    if( label != null )
      label.text = text;
  }

  private void SetSku( TeamLogoTexture texture, string sku )
  {
    texture.sku = sku;
  }

  private void SetLeagueLogoTexture( LeagueDivision leagueDivision )
  {
    LeagueLogoEntry.Create( leagueDivision, leagueLogoEntry );
  }

  private void SetLocation( UILabel label, string location )
  {
    // A null or empty location deactivates the label; nothing here sets it active again.
    if( !string.IsNullOrEmpty( location ) )
      label.text = location.ToUpper();
    else
      label.gameObject.SetActive( false );
  }

  // clubhouse
  private void SetClubhouse( TeamResult team )
  {
    SetClubhouseInfo( team );
    SetClubhouseButton( team.clubhouseId.HasValue );
    SetClubhouseManagement( team );
  }

  private void SetClubhouseInfo( TeamResult team )
  {
    // When the clubhouse is locked, the info section is hidden and its labels keep their previous
    // text.
    bool isUnlocked = ClubhouseLogic.IsClubhouseUnlocked;
    clubhouseInfoSection.SetActive( isUnlocked );

    if( !isUnlocked ) return;

    SetLabel( clubhouseName, team.clubhouseName );

    // Stays empty when the team has no role, which clears the label; otherwise the localized
    // format string receives the role name as its argument.
    string m = string.Empty;
    if( team.clubhouseRole != null )
    {
      m = string.Format( StringTable.GetExpandedString("clubhouse.clubhouseRole"), team.clubhouseRole.ToString() );
    }
    SetLabel( memberTypeLabel, m );
  }

  private void SetClubhouseButton( bool show )
  {
    bool isUnlocked = ClubhouseLogic.IsClubhouseUnlocked;
    // Shown only when the team belongs to a clubhouse, the subclass allows viewing and the
    // clubhouse is unlocked.
    clubhouseButton.gameObject.SetActive( show && canViewClubhouse && isUnlocked );
  }

  private void SetClubhouseManagement( TeamResult team )
  {
    SetAdmin( team ); // promote/demote
  }

  private void SetAdmin( TeamResult team )
  {
    // Officers get only the demote button; any other role, or no role, gets only the promote
    // button.
    bool show = CanAdmin( team );
    clubhouseButtonSection.SetActive( show );
    if( !show ) return;

    bool isOfficer = team.clubhouseRole == ClubhouseMemberRole.Officer && team.clubhouseRole.HasValue;
    demoteButton.gameObject.SetActive(   isOfficer );
    promoteButton.gameObject.SetActive( !isOfficer );
  }

  private bool IsOwnerTeam( TeamResult team )
  {
    return team.clubhouseRole == ClubhouseMemberRole.Owner && team.clubhouseRole.HasValue;
  }

  private bool CanAdmin( TeamResult team )
  {
    // Owner teams never get the controls; the subclass flag and the CanPromoteMember permission
    // must also both be true.
    return canPromoteOrDemote && 
           !IsOwnerTeam( team ) && 
           ClubhousePermissionsLogic.CanPromoteMember;
  }
}
