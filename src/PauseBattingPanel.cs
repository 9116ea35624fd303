/*
 * Builds the batting pause panel: the current batter, up to three bench players and two token
 * buttons whose cost depends on the user's balance. Create parents it under a lineup transform and
 * records whether it opens up or down, then Init fills the entries and plays the enter group for
 * that direction. panelState records which group Close must play: close-top, close-bottom or, when
 * the bench is expanded, collapse. Tween groups are looked up by TweenId in the inspector list
 * tweenDefs, and every animation goes through one shared UIPlayTween. One ClickListener gathers
 * the buttons and bench entries so they can be enabled or disabled together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PauseBattingPanel : BasePanel
{
	public enum PanelState
	{
		OpenedTop,
		OpenedBottom,
		Expanded
	}
	
	public enum TweenDirection
	{
		Up,
		Down
	}
	
	public enum TweenId
	{
		EnterTop,
		CloseTop,
		EnterBottom,
		CloseBottom,
		Expand,
		Collapse,
		ConfirmEnter,
		ConfirmExit,
	}

	/// <summary>
	/// Maps a TweenId to an NGUI tween group number set in the inspector.
	/// </summary>
	[Serializable]
	public class PlayTweenDef
	{
		public TweenId id;
		public int tweenGroup;
	}

	[Header("Prefabs")]
	public GameObject playerEntryPrefab;

	[Header("Transforms")]
	public Transform batterTrans;
	public Transform[] benchTrans;
	public GameObject noSubsIndicator;

	[Header("TokenButtons")]
	public TokenButton subAndPlayButton;
	public TokenButton takeOverButton;

	[Header("Buttons")]
	public UIButton closeButton;
	public UIButton benchButton;
	public UIButton confirmButton;

	public InGameLineupPlayerEntry batterEntry;
	public List<PlayTweenDef> tweenDefs;
	
	[Header("Tweens")]
	public UIPlayTween playTween;
	public int homeColorTweenGroup = 61;
	public int awayColorTweenGroup = 62;
	public int flipForAwayTeamTweenGroup = 70;
	
	PanelState panelState;
	TweenDirection tweenDirection;


	/// <summary>
	/// Shared by CreateClicklistener, InitBench and Lock/UnlockButtons, so bench entries attached
	/// during Init are toggled together with the buttons.
	/// </summary>
	ClickListener clickListener = new ClickListener();
	
	public PlayerCardHolder Batter { get; private set; }
	
	public static PauseBattingPanel Create( Transform lineupReference, TweenDirection tweenDirection )
    {
	    PauseBattingPanel pack = PanelHelper.Create<PauseBattingPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
	    pack.transform.parent = lineupReference;
        // The local position is zeroed after reparenting so the panel sits at the lineup
        // reference's origin.
        pack.transform.localPosition = UnityEngine.Vector3.zero;
        pack.tweenDirection = tweenDirection;
	    return pack;
    }
	
	public ClickListener CreateClicklistener()
	{
		clickListener.Attach( closeButton );
		clickListener.Attach( subAndPlayButton.button );
		clickListener.Attach( takeOverButton.button );
		clickListener.Attach( benchButton );
		clickListener.Attach( confirmButton );
		return clickListener;
	}

	public void Init()
	{
		// Sub-and-play and confirm start disabled before the entries and costs are set up.
		subAndPlayButton.button.isEnabled = false;
		confirmButton.isEnabled = false;
		SetTeamColors();
		InitBatter();
		InitBench();
		InitCosts();
		PlayTweenForPlayerAsAway();
		// Up means the panel opens at the top; the state is stored so Close and HideBench later
		// pick the matching group.
		bool isTop = tweenDirection == TweenDirection.Up;
		playTween.tweenGroup = Def( isTop ? TweenId.EnterTop : TweenId.EnterBottom ).tweenGroup;
		playTween.Play( true );
		panelState = isTop ? PanelState.OpenedTop : PanelState.OpenedBottom;
	}

	public void LockButtons()
	{
	    clickListener.EnableAllButtons(false);
	}

	public void UnlockButtons()
	{
		clickListener.EnableAllButtons(true);
	}



	
	public void ShowBench()
	{
		// Expand and ConfirmEnter are played one after the other on the same UIPlayTween, each
		// started with the group set just before it.
		playTween.tweenGroup = Def( TweenId.Expand ).tweenGroup;
		playTween.Play( true );
		playTween.tweenGroup = Def( TweenId.ConfirmEnter ).tweenGroup;
		playTween.Play( true );
		panelState = PanelState.Expanded;
	}
	
	public void HideBench()
	{
		playTween.tweenGroup = Def( TweenId.Collapse ).tweenGroup;
		playTween.Play( true );
		playTween.tweenGroup = Def( TweenId.ConfirmExit ).tweenGroup;
		playTween.Play( true );
		// Returns to whichever opened state matches the direction given at creation.
		panelState = tweenDirection == TweenDirection.Up ? PanelState.OpenedTop : PanelState.OpenedBottom;
	}
	
	public IEnumerator DecrementTakeOver()
	{
		bool decrementing = true;
		// Yields each frame until the button's decrement callback fires, so callers can wait on it
		// with StartCoroutine.
		takeOverButton.DecrementCount( () => {
			decrementing = false;
		});
		while( decrementing )
		{
			yield return null;
		}
	}
	
	public IEnumerator DecrementSub()
	{
		bool decrementing = true;
		subAndPlayButton.DecrementCount( () => {
			decrementing = false;
		});
		while( decrementing )
		{
			yield return null;
		}
	}
	
	public IEnumerator Close()
	{
	    bool isClosing = true;

        // Example: with the bench expanded, Close plays Collapse rather than CloseTop or
        // CloseBottom.
        switch (panelState)
        {
            case PanelState.OpenedTop:
                playTween.tweenGroup = Def( TweenId.CloseTop ).tweenGroup;
                break;
            case PanelState.OpenedBottom:
                playTween.tweenGroup = Def( TweenId.CloseBottom ).tweenGroup;
                break;
            case PanelState.Expanded:
                playTween.tweenGroup = Def( TweenId.Collapse ).tweenGroup;
                break;
        }
        // The wait ends when the group the state chose above finishes.
        EventDelegate.Add(playTween.onFinished, delegate(){
            isClosing = false;
        }, true );
        playTween.Play( true );

        while (isClosing)
        {
            yield return null;
        }
	}
	
	
	
	void PlayTweenForPlayerAsAway()
	{
		// The flip group plays only when the user's team is the away team.
		if( GameLogic.IsUserTeamAwayTeam )
		{
			PlayTweenHelper.PlayTweenGroup( playTween, flipForAwayTeamTweenGroup, AnimationOrTween.Direction.Forward );
		}
	}
	
	void SetTeamColors()
	{
		// Picks the away or home colour group by the user's side.
		int colorTweenGroup = GameLogic.IsUserTeamAwayTeam ? awayColorTweenGroup : homeColorTweenGroup;
		PlayTweenHelper.PlayTweenGroup( playTween, colorTweenGroup, AnimationOrTween.Direction.Forward );
	}
	
	void InitBatter()
	{
		GameObject go = NGUITools.AddChild( batterTrans.gameObject, playerEntryPrefab );
		PlayerCardHolder batter = go.GetComponent<PlayerCardHolder>();
		
		// Exposes the created batter card holder to callers.
		Batter = batter;
		
		var gamePlayer = GameLogic.CurrentBatter;
		batter.showStreakIndicator = true;
		batter.Init( gamePlayer, PlayerCardHolder.Scale.Default, PlayerCardHolder.SelectionType.None );
		batterEntry.Init( gamePlayer );
	}
	
	void InitBench()
	{		
		var list = GameLogic.UserTeam.bench;
		// An empty bench shows the no-subs indicator and hides the bench button.
		bool benchOccupied = list.Count > 0;
		
		noSubsIndicator.gameObject.SetActive( ! benchOccupied );
		benchButton.gameObject.SetActive( benchOccupied );

		// Three slots are always filled, so benchTrans needs at least three entries. Example: with
		// a bench of 2, slots 0 and 1 get players and click handling, and slot 2 gets an entry
		// with a null player that is not attached. Bench players past the third are not shown.
		for( int i = 0; i < 3; i++ )
		{
			var gamePlayer = i < list.Count ? GameLogic.GetPlayerOnTeam( GameLogic.UserTeam, list[i] ) : null;

			GameObject go = NGUITools.AddChild( benchTrans[ i ].gameObject, playerEntryPrefab );
			PlayerCardHolder player = go.GetComponent<PlayerCardHolder>();
			player.alphaSelection = true;
			player.showStreakIndicator = true;
			player.Init( gamePlayer, PlayerCardHolder.Scale.Default, PlayerCardHolder.SelectionType.None );
			// Every bench entry starts deselected.
			player.Deselect( false, PlayerCardHolder.Scale.Null, 1f );
			
			if( gamePlayer != null )
			{
				clickListener.Attach( go );
			}
		}
	}
	
	void InitCosts()
	{
		var settings = ApplicationSession.Instance.settings;
		var balance = ApplicationSession.Instance.activeUser.balance;
	    bool active = balance.batterInterventionBalance > 0;
		// Example: a balance of 2 shows cost 2 with the item texture and active state; a balance
		// of 0 shows settings.batterInterventionCost with the premium currency texture. Both
		// buttons get the same values.
		int cost = active ? balance.batterInterventionBalance : settings.batterInterventionCost;

        string takeOverTexture = active
                                     ? RewardLogic.GetItemTextureUrl(ItemType.BatterIntervention, ItemSize.Small, false)
                                     : RewardLogic.GetCurrencyTextureUrl(CurrencyType.Premium, CurrencyStackSize.XS, false);
        takeOverButton.Init( cost, takeOverTexture, active, string.Empty );
        subAndPlayButton.Init(cost, takeOverTexture, active, string.Empty);
	}

	PlayTweenDef Def( TweenId id )
	{
	    // Returns the first def whose id matches, so every TweenId used here needs an entry in
	    // tweenDefs.
	    return tweenDefs.Find((PlayTweenDef td) => td.id == id);
	}
}
