/*
 * Logo picker that lays out five swipeable pages of logo entries. Simple logos are split into A–O
 * and P–Z pages, TeamLogoType.TORRIFEN logos get one page, and TeamLogoType.MLB logos are split by
 * the ALAssets and NLAssets lists. Init must run before CreateClicklistener, because only Init
 * collects the entries into allChoices. Tabs and swiping stay in step: choosing a tab centers the
 * matching page, and centering a page selects its tab. The isUpdatingView flag stops each side
 * from re-triggering the other. The chosen sku is held in currentLogoSku and shown in
 * choiceTexture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Baseball.DAO.Results;

public class TeamLogoPanel : BasePanel
{
  public GameObject choiceEntryPrefab          = null;
  public GameObject teamLogoContainerPrefab    = null;

  [Header("Save")]
  public UIButton saveButton                   = null;
  public TweenPosition saveButtonTween         = null;

  [Header("Tabs")]
  public int mainToggleGroup                   = 1;
  public UIToggle simpleTab                    = null;
  public UIToggle torrifenTab                       = null;

  public UIToggle alTab                        = null;
  public UIToggle nlTab                        = null;

  [Space(3)]
  public int simpleToggleGroup                 = 2;
  public UIToggle aoTab                        = null;
  public UIToggle pzTab                        = null;

  [Header("Dynamic Tab Labels")]
  public UILabel torrifenTabLabel                   = null;

  public UILabel alTabLabel                    = null;
  public UILabel nlTabLabel                    = null;

  [Header("Chosen Logo")]
  public TeamLogoTexture choiceTexture         = null;
  public UILabel choiceLogoName                = null;

  [Header("Scroll View")]
  public UIGrid logoContainerGrid              = null;
  public UICenterOnChild uiCenterOnChild       = null;
  public UIWrapContent uiWrapContent           = null;

  public GameObject aoContainer                = null;
  public GameObject pzContainer                = null;
  public GameObject torrifenContainer               = null;

  public GameObject alContainer                = null;
  public GameObject nlContainer                = null;

  // Internal
  private List<GameObject> allContainers       = new List<GameObject>();
  private List<GameObject> allChoices          = new List<GameObject>();
  private ClickListener    c                   = new ClickListener();

  /// <summary>
  /// Seeded by Create and replaced by each SetChoice; it stays null until a sku is given or
  /// InitSelectedLogo runs.
  /// </summary>
  private string           currentLogoSku      = null;
  /// <summary>
  /// Last tabs acted on; the tab handlers use them to ignore onChange calls that don't reflect a
  /// new selection.
  /// </summary>
  private UIToggle         lastSelectedTab     = null;
  private UIToggle         lastSelectedSimpleTab = null;
  /// <summary>
  /// Re-entry guard shared by the tab and swipe handlers. While one of them is updating, the other
  /// returns at once, so a tab change that centers the view, or a centering that sets a tab, does
  /// not loop back.
  /// </summary>
  private bool             isUpdatingView      = false;

  // Asset Filters
  public static List<string> ALAssets = new List<string> { 
      "bo_2015", "br_2015", "ci_2015", "cw_2015", "dt_2015", "ha_2015", "kr_2015", "laa_2015", "mt_2015", "ny_2015", 
      "oa_2015", "sm_2015", "tb_2015", "tbr_2015", "tr_2015" };
  /// <summary>
  /// These lists hold assetUrl values, not skus; FilterSecondary keeps only the defs whose assetUrl
  /// appears in the list it is given.
  /// </summary>
  public static List<string> NLAssets = new List<string> { 
      "ab_2015", "ad_2015", "cc_2015", "cor_2015", "cr_2015", "ld_2015", "mb_2015", "mm_2015", "nm_2015", "pip_2015", 
      "pp_2015", "sc_2015", "sg_2015", "sp_2015", "wn_2015" };
  public static List<string> AtoOAssets = new List<string> { 
      "simple_a", "simple_b", "simple_c", "simple_d", "simple_e", "simple_f", "simple_g", "simple_h", "simple_i", "simple_j", 
      "simple_k", "simple_l", "simple_m", "simple_n", "simple_o" };
  public static List<string> PtoZAssets = new List<string> { 
      "simple_p", "simple_q", "simple_r", "simple_r", "simple_s", "simple_t", "simple_u", "simple_v", "simple_w", "simple_x", 
      "simple_y", "simple_z" };

  /////
  // Setup and Init
  
  public static TeamLogoPanel Create( string logoSku = null )
  {
    var teamLogoPanel = PanelHelper.Create<TeamLogoPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    // Stored before Init, so CreateLogoContainer and InitSelectedLogo can use it.
    teamLogoPanel.currentLogoSku = logoSku;
    return teamLogoPanel;
  }

  public ClickListener CreateClicklistener()
  {
    // Only entries gathered by Init are attached, so calling this before Init attaches just the
    // save button.
    foreach ( GameObject choice in allChoices )
    {
      TeamLogoEntry teamLogoEntry = choice.GetComponent<TeamLogoEntry>();

      //Skip locked logos
      if ( teamLogoEntry.Locked )
        continue;

      c.Attach( choice );
    }

    c.Attach( saveButton );

    return c;
  }

  public void Init()
  {
    ConfigureTabs();
    ConfigureSwiping();
    InitAllLogoEntries();
    InitSelectedLogo( currentLogoSku );
    InitTabLabels();
    AddClickDetectionForLogos();
  }

  public void ShowSaveButton()
  {
    // Returns early when the tween already sits at its end value, so repeat calls don't restart
    // it.
    if ( saveButtonTween.value == saveButtonTween.to )
      return;

    saveButtonTween.PlayForward();
  }

  /// <summary>
  /// Returns the entry whose sku matches currentLogoSku; with no match it returns the last entry
  /// examined, or null when allChoices is empty.
  /// </summary>
  public TeamLogoEntry GetChoice()
  {
    TeamLogoEntry teamLogoEntry = null;
    foreach ( GameObject choiceEntry in allChoices )
    {
      UnityEngine.Debug.LogError(choiceEntry.name);
      teamLogoEntry = choiceEntry.GetComponent<TeamLogoEntry>();
      if(teamLogoEntry.sku == currentLogoSku)
        return teamLogoEntry;
    }
    
    return teamLogoEntry;
  }

  public void SetChoice( TeamLogoEntry entry )
  {
    SetChoice( entry.teamLogoDef );
  }

  public void SetChoice( TeamLogoDefResult def )
  {
    ChangeChoice( def.sku );

    choiceLogoName.text = def.displayName;

    // During Init this runs before AddClickDetectionForLogos fills allChoices, so the loop does
    // nothing then; the starting highlight comes from the sku passed to InitLogos.
    foreach ( GameObject choice in allChoices )
    {
      TeamLogoEntry teamLogo = choice.GetComponent<TeamLogoEntry>();
      teamLogo.SetHighlighted( currentLogoSku.Equals( teamLogo.sku ) );
    }
  }

  /////
  // Config

  private void ConfigureTabs()
  {
    // Each lambda captures its own toggle, so the handler knows which toggle's onChange fired.
    EventDelegate.Add( simpleTab.onChange, new EventDelegate.Callback(() => OnTabChanged(simpleTab)) );
    EventDelegate.Add( torrifenTab.onChange, new EventDelegate.Callback(() => OnTabChanged(torrifenTab)) );
    EventDelegate.Add( alTab.onChange, new EventDelegate.Callback(() => OnTabChanged(alTab)) );
    EventDelegate.Add( nlTab.onChange, new EventDelegate.Callback(() => OnTabChanged(nlTab)) );

    EventDelegate.Add( aoTab.onChange, new EventDelegate.Callback(() => OnSimpleTabChanged(aoTab)) );
    EventDelegate.Add( pzTab.onChange, new EventDelegate.Callback(() => OnSimpleTabChanged(pzTab)) );
  }

  private void ConfigureSwiping()
  {
    uiCenterOnChild.onCenter += OnSwipe;
  }

  /////
  // Setup Functions

  private void InitAllLogoEntries()
  {
    // Pages are named 10 to 14 in creation order; every name has two digits, so sorting them as
    // strings keeps that order.
    int containerName = 10;

    //A to O
    aoContainer = CreateLogoContainer( containerName.ToString(), GetLogoDefsOfType( TeamLogoType.Simple, AtoOAssets ) );
    allContainers.Add( aoContainer );
    containerName++;

    // P to Z
    pzContainer = CreateLogoContainer( containerName.ToString(), GetLogoDefsOfType( TeamLogoType.Simple, PtoZAssets ) );
    allContainers.Add( pzContainer );
    containerName++;

    // TORRIFEN
    torrifenContainer = CreateLogoContainer( containerName.ToString(), GetLogoDefsOfType( TeamLogoType.TORRIFEN ) );
    allContainers.Add( torrifenContainer );
    containerName++;

    // AL
    alContainer = CreateLogoContainer( containerName.ToString(), GetLogoDefsOfType( TeamLogoType.MLB, ALAssets ) );
    allContainers.Add( alContainer );
    containerName++;

    // NL
    nlContainer = CreateLogoContainer( containerName.ToString(), GetLogoDefsOfType( TeamLogoType.MLB, NLAssets ) );
    allContainers.Add( nlContainer );

    StartCoroutine( OneTick( logoContainerGrid ) );

    StartCoroutine( SortWrapContentAlphabetically( uiWrapContent ) );
  }

  private GameObject CreateLogoContainer( string containerName, List<TeamLogoDefResult> logosToContain )
  {
    GameObject container = NGUITools.AddChild( logoContainerGrid.gameObject, teamLogoContainerPrefab );
    container.name = containerName;

    TeamLogoContainerEntry teamLogoContainerEntry = container.GetComponent<TeamLogoContainerEntry>();
    // Each container builds its entries from the defs it is given and also receives the starting
    // sku; at this point currentLogoSku is whatever Create received, possibly null.
    teamLogoContainerEntry.InitLogos( logosToContain, currentLogoSku );

    return container;
  }

  private void ChangeChoice( string sku )
  {
    currentLogoSku = sku;

    choiceTexture.sku = sku;
  }

  private void InitSelectedLogo( string logoSku )
  {
    // Falls back to the active user's team logo when no sku was given; LINQ First throws if no def
    // has that sku.
    logoSku = !string.IsNullOrEmpty( logoSku ) ? logoSku : ApplicationSession.Instance.activeUser.team.logoSku;

    SetChoice(
      ApplicationSession.Instance.teamLogoDefs.First( s => s.sku == logoSku ) );
  }

  /////
  // OnChange

  private void OnTabChanged( UIToggle changedTab )
  {
    // Every toggle in the group fires onChange, including the one being switched off. Moving from
    // simpleTab to alTab fires for both: simpleTab's call sees alTab active and returns, alTab's
    // call proceeds once, and later repeats are caught by lastSelectedTab.
    UIToggle selectedTab = UIToggle.GetActiveToggle( mainToggleGroup );

    if ( selectedTab == lastSelectedTab )
      return;

    if ( selectedTab != changedTab )
      return;

    lastSelectedTab = changedTab;
    OnTabSelected();
  }

  private void OnTabSelected()
  {
    // Returns while a swipe is updating the tabs, so a tab set by UpdateTabs does not re-center
    // the view.
    if ( isUpdatingView )
      return;

    isUpdatingView = true;
    UpdateScrollView();
    isUpdatingView = false;
  }

  private void OnSimpleTabChanged( UIToggle changedSimpleTab )
  {
    UIToggle selectedTab = UIToggle.GetActiveToggle( simpleToggleGroup );

    if ( selectedTab == lastSelectedSimpleTab )
      return;

    if ( selectedTab != changedSimpleTab )
      return;

    lastSelectedSimpleTab = selectedTab;
    OnTabSelected();
  }

  private void OnSwipe( GameObject centeredContainer )
  {
    if ( isUpdatingView )
      return;

    // The tab value assignments in UpdateTabs raise onChange; with the flag set, OnTabSelected
    // returns at once.
    isUpdatingView = true; 
    UpdateTabs( centeredContainer );
    isUpdatingView = false;
  }

  /////
  // Update UI Elements

  private void UpdateTabs( GameObject currentLogoContainer )
  {
    // Sub-tabs are hidden first and shown again only for the two simple pages.
    SetSimpleTabsVisibleState( false );

    if ( currentLogoContainer == aoContainer )
    {
      simpleTab.value = true;

      SwitchSelectedSimpleTab( pzTab, aoTab );
      SetSimpleTabsVisibleState( true );
    }
    else if ( currentLogoContainer == pzContainer )
    {
      simpleTab.value = true;

      SwitchSelectedSimpleTab( aoTab, pzTab );
      SetSimpleTabsVisibleState( true );
    }
    else if ( currentLogoContainer == torrifenContainer )
    {
      torrifenTab.value = true;
    }
    else if ( currentLogoContainer == alContainer )
    {
      alTab.value = true;
    }
    else if ( currentLogoContainer == nlContainer )
    {
      nlTab.value = true;
    }
  }

  private void InitTabLabels()
  {
    // Each label reads owned over total for its group; for example, 4 matching defs out of 15
    // gives "4/15".
    torrifenTabLabel.text = GetUserLogoDefsOfType( TeamLogoType.TORRIFEN ).Count.ToString() + "/" + GetLogoDefsOfType( TeamLogoType.TORRIFEN ).Count.ToString();
    alTabLabel.text  = GetUserLogoDefsOfType( TeamLogoType.MLB, ALAssets ).Count.ToString() + "/" + GetLogoDefsOfType( TeamLogoType.MLB, ALAssets ).Count.ToString();
    nlTabLabel.text  = GetUserLogoDefsOfType( TeamLogoType.MLB, NLAssets ).Count.ToString() + "/" + GetLogoDefsOfType( TeamLogoType.MLB, NLAssets ).Count.ToString();
  }

  private void UpdateScrollView()
  {
    SetSimpleTabsVisibleState( false );

    // Reads the active toggle from the group rather than the one that fired, since the handlers
    // call this only after confirming the change.
    UIToggle activeTab = UIToggle.GetActiveToggle( mainToggleGroup );

    if ( activeTab == simpleTab )
    {
      SetSimpleTabsVisibleState( true );

      // The simple tab opens whichever of A–O or P–Z is active in the sub-tab group; if neither is
      // active, nothing is centered.
      CenterScrollViewOnSimpleTab( UIToggle.GetActiveToggle( simpleToggleGroup ) );
    }
    else if ( activeTab == torrifenTab )
    {
      uiCenterOnChild.CenterOn( torrifenContainer.transform );
    }
    else if ( activeTab == alTab )
    {
      uiCenterOnChild.CenterOn( alContainer.transform );
    }
    else if ( activeTab == nlTab )
    {
      uiCenterOnChild.CenterOn( nlContainer.transform );
    }
  }

  private void CenterScrollViewOnSimpleTab( UIToggle simpleTabToCenterOn )
  {
    if ( simpleTabToCenterOn == aoTab )
    {
      uiCenterOnChild.CenterOn( aoContainer.transform );
    }
    else if ( simpleTabToCenterOn == pzTab )
    {
      uiCenterOnChild.CenterOn( pzContainer.transform );
    }
  }

  private void SetSimpleTabsVisibleState( bool state )
  {
    aoTab.gameObject.SetActive( state );
    pzTab.gameObject.SetActive( state );
  }

  /// <summary>
  /// Both toggles are set with the second argument false, so their onChange handlers are not
  /// raised; lastSelectedSimpleTab is updated by hand to match.
  /// </summary>
  private void SwitchSelectedSimpleTab( UIToggle deselectedTab, UIToggle selectedTab )
  {
    deselectedTab.Set( false, false );
    selectedTab.Set( true, false );
    lastSelectedSimpleTab = selectedTab;
  }

  /////

  private List<TeamLogoDefResult> GetLogoDefsOfType( TeamLogoType type, List<string> secondaryFilter = null )
  {
    List<TeamLogoDefResult> filteredLogoDefs = ApplicationSession.Instance.TeamLogoDefs.Where( s => s.logoType == type ).ToList();

    if ( secondaryFilter != null )
      FilterSecondary( filteredLogoDefs, secondaryFilter );

    return filteredLogoDefs;
  }

  private List<TeamLogoDefResult> GetUserLogoDefsOfType( TeamLogoType type, List<string> secondaryFilter = null )
  {
    // Same filtering, limited to defs whose sku appears in ApplicationSession.Instance.teamLogos.
    List<string> userLogoSkus = ApplicationSession.Instance.teamLogos.Select( s => s.sku ).ToList();

    List<TeamLogoDefResult> filteredLogoDefs = ApplicationSession.Instance.TeamLogoDefs.Where( s => userLogoSkus.Contains( s.sku ) && s.logoType == type ).ToList();

    if ( secondaryFilter != null )
      FilterSecondary( filteredLogoDefs, secondaryFilter );

    return filteredLogoDefs;
  }

  private void FilterSecondary( List<TeamLogoDefResult> logoDefs, List<string> filter )
  {
    // Removes in place, so the caller's list shrinks while the surviving defs keep their order.
    logoDefs.RemoveAll( def => { return !filter.Contains( def.assetUrl ); } );
  }

  /////

  private void AddClickDetectionForLogos()
  {
    foreach ( GameObject container in allContainers )
    {
      // Each container prefab needs a child named Grid. Every child of it becomes a choice, locked
      // ones included, though CreateClicklistener skips locked ones.
      UnityEngine.Transform containerGrid = container.transform.FindChild( "Grid" );

      foreach ( UnityEngine.Transform logo in containerGrid )
      {
        allChoices.Add( logo.gameObject );
      }
    }
  }

  /////
  // On Destroy
  private void OnDestroy()
  {
    // Clear removes every onChange delegate on these toggles, not just the ones ConfigureTabs
    // added; OnSwipe is unsubscribed so centering events no longer call this panel.
    DeconfigureTabs();
    DeconfigureSwiping();
  }

  private void DeconfigureTabs()
  {
    simpleTab.onChange.Clear();
    torrifenTab.onChange.Clear();
    alTab.onChange.Clear();
    nlTab.onChange.Clear();

    aoTab.onChange.Clear();
    pzTab.onChange.Clear();
  }

  private void DeconfigureSwiping()
  {
    uiCenterOnChild.onCenter -= OnSwipe;
  }
}
