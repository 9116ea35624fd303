/*
 * Shows a bundle purchase's contents page by page, each item as a revealed entry in a grid. Init
 * flattens the purchase's training cards, players and display items into one shuffled list and
 * splits its length into page sizes. Reveal then loops: it builds one page of entries, resizes the
 * background, reveals each entry, waits for the next button, fades and destroys the entries, and
 * drops those items from the front of the list. Three index cursors hand out source results in
 * list order as entries are created, and a dictionary of display-item and training-card sources
 * lets an item find its own result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TORRIFEN.Extensions;

using Baseball.DAO.Results;

public class BundleItemRevealPanel : BasePanel
{
	[Serializable]
	public class RowMarkers
	{
		public RowMarkerId		markerId;
		public Transform		header;
		public Transform		footer;
	}

	public enum RowMarkerId
	{
		Single,
		Double
	}

	#region Prefabs

	[Header("Prefabs")]
	public GameObject		itemPrefab;

	#endregion

	#region  TableAndGrid

	[Header("TableAndGrid")]
	public UITable			table;
	public UIGrid			itemGrid;

	#endregion

	#region Buttons

	[Header("Buttons")]
	public UIButton			nextButton;

	#endregion

	#region Labels

	[Header("Labels")]
	public UILabel			bundleTitle;
	public UILabel			pageCount;

	#endregion

	#region Background Resizing

	[Header("Background Resizing")]
	public List<RowMarkers>	rowMarkers;
	public TweenTransform	headerReferenceLocator;
	public TweenTransform	footerReferenceLocator;

	#endregion

	#region Tweens

	[Header("Tweens")]
	public UIPlayTween	playTween;

	#endregion

	private const int							kMinPerPage = 5;
	private const int							kMaxPerPage = 10;

	public int	showButtonTweenGroup	= 6;
	public int	hideButtonTweenGroup	= 4;
	public int	panelIntroTweenGroup	= 90;
	public int	gridOnTweenGroup		= 50;
	public int	gridOffTweenGroup		= 51;
	public int	anchorTransformTweenGroup= 75;
	public int	panelFadeOutTweenGroup = 105;

	/// <summary>
	/// Suffix for entry object names; starts at 1 and grows with each entry over the panel's life.
	/// </summary>
	private int									entryIndex = 1;
	private int									currentPage = 1;
	private int									totalPages = 0;
	private int									displayItemIndex;
	private int									playerItemIndex;
	private int									cardItemIndex;
	/// <summary>
	/// Page sizes queued in display order; CreateRewards takes the front value and removes it, so
	/// it is consumed one page at a time.
	/// </summary>
	private List<int>							itemCountPerPage	= new List<int>();
	/// <summary>
	/// Shuffled items still to show; the front items belong to the current page.
	/// </summary>
	private List<Item>							itemsToDisplay		= new List<Item>();
	private List<ItemRevealEntry>				allEntries			= new List<ItemRevealEntry>();
	private Dictionary<Item, ItemResult>		displayItemSources	= new Dictionary<Item, ItemResult>();
	private Dictionary<Item, TrainingCardResult>	trainingCardSources	= new Dictionary<Item, TrainingCardResult>();
	private PurchaseResult						purchaseResult;

	public BundleItemRevealPanel()
	{
	}

	public static BundleItemRevealPanel Create()
	{
		return PanelHelper.Create<BundleItemRevealPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
	}
	
	/// <summary>
	/// Must run before Reveal, since Reveal reads the item list and page sizes that are built here.
	/// </summary>
	public void Init( PurchaseResult result )
	{
		purchaseResult = result;

		RandomizeEntries();
		DetermineDisplayPages();
		SetPageCount();
		SetTitle();
	}

	public IEnumerator Intro()
	{
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, panelIntroTweenGroup, AnimationOrTween.Direction.Forward ) );
	}

	/// <summary>
	/// Repeats one page per pass until CollectRewards has emptied the item list; the hide tween for
	/// the button is started without waiting for it.
	/// </summary>
	public IEnumerator Reveal()
	{
		while( true )
		{
			yield return StartCoroutine( DisplayRewards() );

			yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, showButtonTweenGroup, AnimationOrTween.Direction.Forward ) );

			ClickListener		click = CreateClicklistener();
			
            yield return StartCoroutine( click );
                
			// no need to check the result since there is only one button and it is an OK around here

			PlayTweenHelper.PlayTweenGroup( playTween, hideButtonTweenGroup, AnimationOrTween.Direction.Forward );

			// start all over again if we still have items to display
			yield return StartCoroutine( CollectRewards() );

			if( itemsToDisplay.Count <= 0 ) yield break;
		}
	}

	public IEnumerator CloseDown()
	{
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, panelFadeOutTweenGroup, AnimationOrTween.Direction.Forward ) );
	}
	
	/// <summary>
	/// Picks the single-row marker pair when the current page holds five or fewer entries, and the
	/// double-row pair otherwise, then tweens the header and footer locators to them. It reads
	/// allEntries, so it must run after CreateRewards.
	/// </summary>
	private IEnumerator ResizeBackground()
	{
		RowMarkers		targetMarkers = null;

		if( allEntries.Count <= kMinPerPage )
		{
			targetMarkers = rowMarkers.Find( rm => rm.markerId == RowMarkerId.Single );
		}
		else
		{
			targetMarkers = rowMarkers.Find( rm => rm.markerId == RowMarkerId.Double );
		}

		headerReferenceLocator.to = targetMarkers.header;
		footerReferenceLocator.to = targetMarkers.footer;
		
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, anchorTransformTweenGroup, AnimationOrTween.Direction.Forward ) );
	}

	private IEnumerator DisplayRewards()
	{
		// The label shows the page about to be shown, for example "2/3" on the second of three
		// pages.
		SetPageCount();

		CreateRewards();

		// Lets a frame pass after the entries are added and OneTick is started, before the
		// background is resized.
		yield return 1;
		yield return StartCoroutine( ResizeBackground() );

		for( int i=0; i<allEntries.Count; i++ )
		{	
			yield return StartCoroutine( allEntries[i].Reveal() );
		}
	}

	private IEnumerator CollectRewards()
	{
		// Removes as many items from the front of the list as this page created entries.
		itemsToDisplay.RemoveRange( 0, allEntries.Count );

		for( int i=0; i<allEntries.Count; i++ )
		{
			yield return StartCoroutine( allEntries[i].Fade() );

			Destroy( allEntries[i].gameObject );
		}

		allEntries.Clear();

		// Advances the page shown by the next SetPageCount call.
		currentPage++;
	}

	private void CreateRewards()
	{
		int				currentPageMax = itemCountPerPage[0];

		for( int i=0; i<currentPageMax; i++ )
		{	
			Item			current = itemsToDisplay[i];

			// The three tests are checked separately, so an item whose type passes more than one
			// of them gets an entry for each.
			if( IsDisplayItem( current ) )
			{
				CreateDisplayEntry( current );
			}

			if( IsTrainingCard( current ) )
			{
				CreateTrainingCardEntry( current );
			}

			if( IsPlayerCard( current ) )
			{
				CreatePlayerCardEntry( current );
			}
		}

		itemCountPerPage.RemoveAt( 0 );

		StartCoroutine( OneTick( itemGrid ) );
	}

	private void CreateDisplayEntry( Item item )
	{
		ItemRevealEntry		e = CreateEntry;

		ItemResult			source;

		// Uses the result recorded for this item when it was added; otherwise it takes the next
		// display item in list order.
		e.PrimeForDisplayItem( displayItemSources.TryGetValue( item, out source ) ? source : NextDisplayItem );
			
		e.gameObject.name += "_Display_ " + e.Item.itemType;			

		allEntries.Add( e );
	}

	private void CreateTrainingCardEntry( Item item )
	{
		ItemRevealEntry		e = CreateEntry;

		TrainingCardResult	source;

		e.PrimeForTrainingCard( item, trainingCardSources.TryGetValue( item, out source ) ? source : GetTrainingCard );
			
		e.gameObject.name += "_Card";

		allEntries.Add( e );
	}

	private void CreatePlayerCardEntry( Item item )
	{
		ItemRevealEntry		e = CreateEntry;

		// Players keep no per-item source, so each player entry takes the next PlayerResult in
		// list order.
		e.PrimeForPlayer( item, GetPlayer );
			
		e.gameObject.name += "_Player";

		allEntries.Add( e );
	}

	private ItemResult NextDisplayItem { get { ItemResult r = DisplayItems[displayItemIndex]; displayItemIndex++; return r; } }

	private void RandomizeEntries()
	{
		if( DisplayItems == null ) return;

		AddTrainingCardsToItemsList();
		AddPlayersToItemsList();
		AddDisplayItemsToItemsList();

		// The shuffle runs after all three lists are added, so the insertion order above does not
		// decide the display order.
		itemsToDisplay.FisherYatesShuffle();
	}

	private void AddDisplayItemsToItemsList()
	{
		if( DisplayItems == null ) return;

		for( int i=0; i<DisplayItems.Count; i++ )
		{
			// Players and training cards are skipped here because they are added from their own
			// lists.
			if( NotAnItem( DisplayItems[i] ) ) continue;

			Item		item = DisplayItems[i].ToItem();

			displayItemSources[item] = DisplayItems[i];
		
			itemsToDisplay.Add( item );
		}
	}
	
	private void AddPlayersToItemsList()
	{
		if( Players == null ) return;

		for( int i=0; i<Players.Count; i++ )
		{
			itemsToDisplay.Add( Players[i].ToItem() );
		}
	}

	private void AddTrainingCardsToItemsList()
	{
		if( TrainingCards == null ) return;

		// Pairs each training card with the display item of type TrainingCard at the same index to
		// borrow its display name. This needs at least as many such display items as training
		// cards.
		List<ItemResult>	cards = DisplayItems.FindAll( di => di.itemType == ItemType.TrainingCard );

		for( int i=0; i<TrainingCards.Count; i++ )
		{
			Item		card = TrainingCards[i].ToItem();

			card.displayName = cards[i].displayName;

			trainingCardSources[card] = TrainingCards[i];

			itemsToDisplay.Add( card );
		}
	}

	/// <summary>
	/// Fills pages of ten first, then breaks the rest into pages of five and a final smaller page.
	/// For example, 17 items give one page of 10, leaving 7; since 7 is more than 5, a page of 5 is
	/// added, leaving 2, which becomes the last page: 10, 5, 2. With 23 items the pages are 10, 10,
	/// 3.
	/// </summary>
	private void DetermineDisplayPages()
	{
		int			itemCount = itemsToDisplay.Count;

		int			result = itemCount / kMaxPerPage;

		if( result > 0 )
		{
			itemCount -= result * kMaxPerPage;
			
			for( int i=0; i<result; i++ )
			{
				itemCountPerPage.Add( kMaxPerPage );
			}
		}

		while( itemCount > 0 )
		{
			int mod = itemCount % kMaxPerPage;
			
			if( mod > kMinPerPage )
			{
				itemCount -= kMinPerPage;
				itemCountPerPage.Add( kMinPerPage );
			}
			else
			{
				itemCount -= mod;
				itemCountPerPage.Add( mod );
			}
		}

		totalPages = itemCountPerPage.Count;
	}

	private void SetPageCount()
	{
		pageCount.text = string.Format( "{0}/{1}", currentPage, totalPages );
	}

	private void SetTitle()
	{
		bundleTitle.text = purchaseResult.displayName;
	}

	private bool NotAnItem( ItemResult item )
	{
		return item.itemType == ItemType.Player ||
				item.itemType == ItemType.PlayerPack ||
				item.itemType == ItemType.TrainingCard ||
				item.itemType == ItemType.TraningPack;
	}

	private bool IsDisplayItem( Item item )
	{
		return item.itemType != ItemType.Player && item.itemType != ItemType.TrainingCard;
	}

	private bool IsTrainingCard( Item item )
	{
		return item.itemType == ItemType.TrainingCard || item.itemType == ItemType.TraningPack;
	}

	private bool IsPlayerCard( Item item )
	{
		return item.itemType == ItemType.Player || item.itemType == ItemType.PlayerPack;
	}

	private ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		
		clickListener.Attach( nextButton );

		return clickListener;
	}

	private ItemRevealEntry CreateEntry
	{
		get
		{
			GameObject				go = NGUITools.AddChild( itemGrid.gameObject, itemPrefab );
			
			// Names the object from the running index with a trailing zero; the third entry
			// becomes "i_30".
			go.name = string.Format( "i_{0}0", entryIndex );

			entryIndex++;

			return go.GetComponent<ItemRevealEntry>();
		}
	}

	private ItemContainerResult ItemContainer { get { return purchaseResult.itemContainer; } }

	private List<ItemResult> DisplayItems
	{
		get
		{
			return ItemContainer.displayItems;
		}
	}

	private List<PlayerResult> Players
	{
		get
		{
			return ItemContainer.players;
		}
	}

	private List<TrainingCardResult> TrainingCards
	{
		get
		{
			return ItemContainer.trainingCards;
		}
	}

	/// <summary>
	/// Each read returns the next training card and advances the cursor, so reading it for logging
	/// alone would skip a card.
	/// </summary>
	private TrainingCardResult GetTrainingCard
	{
		get
		{ 
			if( TrainingCards.Count <= 0 ) Debug.LogError( "No training card(s) defined. Check display items and players match" );

			TrainingCardResult r = TrainingCards[cardItemIndex]; 

			if( r == null ) Debug.LogError( "No Training Card found. Check display items and training cards match" );
			
			cardItemIndex++; 
			
			return r; 
		}
	}

	private PlayerResult GetPlayer
	{
		get
		{ 
			if( Players.Count <= 0 ) Debug.LogError( "No player(s) defined. Check display items and players match" );

			PlayerResult r = Players[playerItemIndex]; 

			if( r == null ) Debug.LogError( "No player found. Check display items and players match" );
			
			playerItemIndex++; 
			
			return r; 
		}
	}
}
