/*
 * Drives the training screen, where a player's selected training cards sit in up to five card
 * selectors and are trained. UpdateCards rebuilds cardHolders so that cardHolders[i] belongs to
 * cardSelectors[i], with null for an empty slot. CancelCard, ConsumeCard and ClearCards keep that
 * alignment by nulling slots instead of removing them. UpdateCardSummary and RefreshDisplay read
 * the same TrainingDefinition to set the counts and choose which sections and buttons are visible.
 * One UIPlayTween serves every animation: each call sets its tweenGroup and then plays it. The
 * bonus and workout coroutines read the definition stored by Init, UpdateCards or
 * RefreshDisplayAfterTraining, so one of those must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections;
using Baseball.DAO.Results;

public class PlayerTrainingPanel : BasePanel
{
	//*****************************************
	// Prefabs
	//*****************************************
	public GameObject playerEntryPrefab;
	public GameObject battingSection;
	public GameObject pitchingSection;
	public GameObject anchorCenter;
	
	public GameObject cardsObject;
	public GameObject maxedAttributesObject;
	public GameObject cardHolderParent;
	
	public GameObject tapToTrain;
	public GameObject noCards;
	
	public GameObject cardSelectionSection;
	public GameObject cardHolderPrefab;
	
	public GameObject cardEffectsPrefab;
	
	[Header("Tweens")]
	public UIPlayTween playTween;
	/// <summary>
	/// Group numbers assigned to the shared playTween before each play; they can be changed in the
	/// inspector, and exitTweenGroup and enterTweenGroup stay 0 unless set there.
	/// </summary>
	public int trainMoreButtonOnTweenGroup = 629;
	public int trainMoreButtonOffTweenGroup = 630;
	public int skillButtonTweenGroup = 430;
	public int cardGridTweenGroup = 407;
	public int stellarWorkoutTweenGroup = 401;
	public int hidePanelForRenameTweenGroup = 801;
	public int showPanelForRenameTweenGroup = 802;
	public int exitTweenGroup;
	public int enterTweenGroup;
	
	/// <summary>
	/// Card slots in display order. The child objects of slot i are its plus-sign markers, and the
	/// card holder for slot i is added as a further child of the same selector.
	/// </summary>
	public List<TrainingCardSelector> cardSelectors;
	
	//*****************************************
	// Labels
	//*****************************************
	[Header("Labels")]
	public UILabel battingVisionLabel;
	public UILabel battingPowerLabel;
	public UILabel battingLuckLabel;
	public UILabel battingAllLabel;
	public UILabel pitchingFocusLabel;
	public UILabel pitchingSpeedLabel;
	public UILabel pitchingMojoLabel;
	public UILabel pitchingAllabel;
	public UILabel cardCount;
	
	//*****************************************
	// Buttons
	//*****************************************
	[Header("Buttons")]
	public UIButton trainButton;
	public UIButton trainMoreButton;
	public UIButton combineButton;
	public UIButton bonusButton;
	public UIButton closeBonusButton;
	public UIButton storeButton;
	public UIButton skillsButton;
	
	//*****************************************
	// Bonus Effects
	//*****************************************
	[Header("Bonus")]
	public GameObject bonusSection;
	public GameObject currentBonusDisplay;
	public GameObject bonusEffects;
	public GameObject bonusEffectsVFX;
	public UILabel bonusDisplayText;
	public UILabel bonusAmount;
	public UILabel bonusAmountEcho;
	public float bonusIntroLengthSeconds = 1.5f;
	public float bonusPostIntroDelaySeconds = 0.75f;
	
	//*****************************************
	// FTE
	//*****************************************
	[Header("FTE")]
	public GameObject fteParent;
	public UIButton fteClick;
	
	//*****************************************
	// Skills
	//*****************************************
	[Header("Skills")]
	public UIWidget[] stellarWorkoutColoringWidgets;

	/// <summary>
	/// Latest definition handed in; StellarWorkout and PlayBonusIntroEffects read it instead of
	/// taking a parameter.
	/// </summary>
	private TrainingCommand.TrainingDefinition trainingDefinition;
	
	/// <summary>
	/// Set by PlayTween and cleared by OnTweenFinished; TransitionPanelIn, TransitionPanelOut and
	/// StellarWorkout check it every frame until it clears.
	/// </summary>
	private bool tweenIsPlaying = false;
	/// <summary>
	/// A single listener reused on every CreateClicklistener call, so each call attaches more
	/// objects to the same instance.
	/// </summary>
	private ClickListener c = new ClickListener();
	/// <summary>
	/// Parallel to cardSelectors: index i holds the holder shown in selector i, or null for an
	/// empty slot. UpdateCards pads it to five entries, except when all attributes are maxed.
	/// </summary>
	private List<TrainingCardHolder> cardHolders = new List<TrainingCardHolder>();
	
	//*****************************************
	// Properties
	//*****************************************
	public PlayerResult SelectedPlayer { get; private set; }
	
	//************************************************
	// Overrides
	//************************************************
	
	public static PlayerTrainingPanel Create( PlayerResult selectedPlayer )
	{	
		// SelectedPlayer is assigned only after PanelHelper.Create has returned the panel.
		PlayerTrainingPanel panel = PanelHelper.Create<PlayerTrainingPanel>(UIRoot.Scaling.ConstrainedOnMobiles);	
		panel.SelectedPlayer = selectedPlayer;	
		return panel;
	}
	
	public ClickListener CreateClicklistener()
	{	
		c.Attach(trainButton.gameObject);
		c.Attach(trainMoreButton.gameObject);
		c.Attach(combineButton.gameObject);
		c.Attach(bonusButton.gameObject);
		c.Attach(closeBonusButton.gameObject);
		c.Attach(storeButton.gameObject);
		c.Attach(skillsButton);
		c.Attach(fteClick);
		
		foreach( TrainingCardSelector selector in cardSelectors )
			c.Attach(selector.gameObject);
		
		// Release buttons are attached only for holders that exist at this moment, so call this
		// after UpdateCards if those buttons need to be heard.
		foreach( TrainingCardHolder holder in cardHolders )
		{
			if(holder != null)
				c.Attach(holder.releaseButton);
		}

		return c;
	}

	//************************************************
	// Methods
	//************************************************	
	public void Init(TrainingCommand.TrainingDefinition trainingDefinition)
	{		
		this.trainingDefinition = trainingDefinition;
		// Clears every selector's selection before the slots are rebuilt from the definition.
		foreach( TrainingCardSelector selector in cardSelectors)
			selector.Deselect();
		
		UpdateCards(trainingDefinition);
		
		RefreshDisplay(trainingDefinition);
	}

	public void ShowFTE()
	{
		fteParent.SetActive(true);
	}

	public void ReleaseFTE()
	{
		fteParent.SetActive(false);
	}
	
	public IEnumerator TransitionPanelOut()
	{
		PlayTween(exitTweenGroup);
		
		// Checked once per frame until OnTweenFinished clears the flag.
		while(tweenIsPlaying)
			yield return null;
	}
	
	public IEnumerator TransitionPanelIn()
	{
		PlayTween(enterTweenGroup);
		
		while(tweenIsPlaying)
			yield return null;
	}
	
	void PlayTween(int tweenGroup)
	{
		playTween.tweenGroup = tweenGroup;
		tweenIsPlaying = true;
		// The handler removes itself when it runs, so it does not stay attached to playTween for
		// later, unrelated tween groups.
		EventDelegate.Add(playTween.onFinished, OnTweenFinished);
		playTween.Play(true);
	}
	
	void OnTweenFinished()
	{
		EventDelegate.Remove(playTween.onFinished, OnTweenFinished);
		tweenIsPlaying = false;
	}
	
	void DisplayMaxedAttributes()
	{
		// Shown when nothing can be trained: the card slots, Train and Bonus are hidden and only
		// Combine remains.
		maxedAttributesObject.SetActive(true);
		cardSelectionSection.SetActive(false);
		
		bonusButton.gameObject.SetActive(false);
		trainButton.gameObject.SetActive(false);
		combineButton.gameObject.SetActive(true);

	}
	
	public void ShowBonusSection(bool show)
	{
		cardsObject.SetActive(!show);
		trainButton.gameObject.SetActive(!show);
		bonusButton.gameObject.SetActive(!show);
		
		// Showing and hiding use two fixed groups, and both are played forward.
		playTween.tweenGroup = show ? 200 : 201;
		playTween.Play(true);
	}
	
	public void UpdateCards(TrainingCommand.TrainingDefinition trainingDefinition)
	{
		this.trainingDefinition = trainingDefinition;
		
		// Old holders are destroyed and the list is emptied so that the slots can be rebuilt from
		// nothing; null slots are skipped.
		foreach( TrainingCardHolder holder in cardHolders )
		{
			if(holder != null)
				Destroy(holder.gameObject);
		}
		cardHolders.Clear();
		
		UpdateCardSummary(trainingDefinition);
		
		//If all attributes are maxed, end this sequence
		if( RosterLogic.AllAttributesMaxed( trainingDefinition.selectedPlayer ) )
		{
			// The early return leaves cardHolders empty, without null padding, and skips the slot
			// setup below.
			DisplayMaxedAttributes();
			return;
		}
		
		//Show absolutely ALL the cards!
		for(int i = 0; i < cardSelectors.Count; i++)
		{
			for(int j = 0; j < cardSelectors[i].gameObject.transform.childCount; j++)
				cardSelectors[i].gameObject.transform.GetChild(j).gameObject.SetActive(true);
		}
		
		//Now process the cards
		for( int i = 0; i < trainingDefinition.selectedCards.Count; i++ )
		{
			//Hide the plus signs so there's a card there now
			for(int j = 0; j < cardSelectors[i].gameObject.transform.childCount; j++)
				cardSelectors[i].gameObject.transform.GetChild(j).gameObject.SetActive(false);
			// The markers are hidden before the holder is added, so the new holder, which becomes
			// a later child of the same selector, stays active. Card i always lands in selector i.
			// With two selected cards, the list ends up as [holder0, holder1, null, null, null]
			// after the padding loop below.
			CreateCardHolder(trainingDefinition.selectedCards[i], cardSelectors[i]);
		}
		
		//Create a null holder for cards we don't have
		for( int i = trainingDefinition.selectedCards.Count; i < 5; i++ )
			cardHolders.Add(null);
			
	}
	
	public void CancelCard(TrainingCardHolder cardHolder)
	{
		RemoveCard(cardHolder);
		// CancelCard differs from ConsumeCard only in the destroy animation the holder plays; both
		// free the slot first.
		cardHolder.CancelAndDestroy();
	}
	
	public void ConsumeCard(TrainingCardHolder cardHolder)
	{
		RemoveCard(cardHolder);
		cardHolder.FadeOutAndDestroy();
	}
	
	void RemoveCard(TrainingCardHolder cardHolder)
	{
		// The slot is set to null instead of being removed, so later holders keep the index that
		// matches their selector.
		int cardIndex = cardHolders.IndexOf(cardHolder);
		cardHolders[cardIndex] = null;
		
		//Show the plus signs so there's no longer a card here
		for(int j = 0; j < cardSelectors[cardIndex].gameObject.transform.childCount; j++)
			cardSelectors[cardIndex].gameObject.transform.GetChild(j).gameObject.SetActive(true);
	}
	
	void CreateCardHolder(TrainingCardResult cardResult, TrainingCardSelector selector)
	{
		// The holder is parented under the selector and appended to cardHolders, so the order of
		// calls decides its slot index.
		GameObject newHolder = NGUITools.AddChild(selector.gameObject, cardHolderPrefab);
		TrainingCardHolder holder = newHolder.GetComponent<TrainingCardHolder>();
		holder.Init(cardResult, false);
		holder.releaseButton.gameObject.SetActive(true);
		cardHolders.Add(holder);
	}
	
	public void ClearCards()
	{
		foreach( TrainingCardSelector selector in cardSelectors)
			selector.Deselect();
		
		// An index loop is used because ConsumeCard writes null into cardHolders while this loop
		// walks the list.
		for(int i = 0; i < cardHolders.Count; i++)
		{
			if(cardHolders[i] != null)
				ConsumeCard(cardHolders[i]);
		}
	}
	
	public TrainingCardHolder GetCardHolderFromCardResult(TrainingCardResult cardResult)
	{
		foreach( TrainingCardHolder holder in cardHolders )
		{
			// Returns the first holder whose Card compares equal with ==, skipping empty slots;
			// returns null when nothing matches.
			if(holder != null && holder.Card == cardResult)
				return holder;
		}
		return null;
	}
	
	void UpdateCardSummary (TrainingCommand.TrainingDefinition trainingDefinition)
	{
		this.trainingDefinition = trainingDefinition;
		
		// Any training type other than Batter is shown as pitching.
		bool boolIsBatter = trainingDefinition.trainingType == TrainingCommand.TrainingType.Batter;
		
		battingSection.SetActive(boolIsBatter);
		pitchingSection.SetActive(!boolIsBatter);
		
		// An attribute missing from allCards shows "0"; otherwise the label shows how many cards
		// its list holds.
		battingVisionLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.BattingVision) ? trainingDefinition.allCards[TrainingCardAttribute.BattingVision].Count.ToString() : "0";
        battingPowerLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.BattingPower) ? trainingDefinition.allCards[TrainingCardAttribute.BattingPower].Count.ToString() : "0";
        battingLuckLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.BattingLuck) ? trainingDefinition.allCards[TrainingCardAttribute.BattingLuck].Count.ToString() : "0";
        battingAllLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.BattingAll) ? trainingDefinition.allCards[TrainingCardAttribute.BattingAll].Count.ToString() : "0";
        pitchingFocusLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.PitchingFocus) ? trainingDefinition.allCards[TrainingCardAttribute.PitchingFocus].Count.ToString() : "0";
        pitchingSpeedLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.PitchingSpeed) ? trainingDefinition.allCards[TrainingCardAttribute.PitchingSpeed].Count.ToString() : "0";
        pitchingMojoLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.PitchingMojo) ? trainingDefinition.allCards[TrainingCardAttribute.PitchingMojo].Count.ToString() : "0";
        pitchingAllabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.PitchingAll) ? trainingDefinition.allCards[TrainingCardAttribute.PitchingAll].Count.ToString() : "0";
        
        // The total counts only the four attributes of the current role, not both sections.
        cardCount.text = GetTotalCardCount(trainingDefinition).ToString();
	}
	
	int GetTotalCardCount (TrainingCommand.TrainingDefinition trainingDefinition)
	{
		bool isBatter = trainingDefinition.trainingType == TrainingCommand.TrainingType.Batter;
		
		int cardCount = 0;
		
		// Example: for a Batter with BattingPower 3, BattingLuck 2 and PitchingSpeed 4 in
		// allCards, the total is 5; pitching entries add 0.
		foreach( KeyValuePair<TrainingCardAttribute, List<TrainingCardResult>> card in trainingDefinition.allCards )
		{
			if( isBatter )
				cardCount += (card.Key == TrainingCardAttribute.BattingAll || card.Key == TrainingCardAttribute.BattingLuck || card.Key == TrainingCardAttribute.BattingPower || card.Key == TrainingCardAttribute.BattingVision) ? card.Value.Count : 0;
			else
				cardCount += (card.Key == TrainingCardAttribute.PitchingAll || card.Key == TrainingCardAttribute.PitchingFocus || card.Key == TrainingCardAttribute.PitchingMojo || card.Key == TrainingCardAttribute.PitchingSpeed) ? card.Value.Count : 0;
		}
		return cardCount;
	}
	
	public void DisableTrainButton()
	{
		trainButton.gameObject.SetActive(false);
	}
	
	public void TrainMore(TrainingCommand.TrainingDefinition trainingDefinition)
	{
		// Undoes what RefreshDisplayAfterTraining showed: the train-more-on group plays forward,
		// the enter transition starts without being awaited, and the skill button and card grid
		// groups play backward.
		RefreshDisplay(trainingDefinition);
		
		playTween.tweenGroup = trainMoreButtonOnTweenGroup;
		playTween.Play(true);

		StartCoroutine(TransitionPanelIn());
		
		playTween.tweenGroup = skillButtonTweenGroup;
		playTween.Play(false);
		
		playTween.tweenGroup = cardGridTweenGroup;
		playTween.Play(false);
		
	}
	
	public void RefreshDisplayAfterTraining(TrainingCommand.TrainingDefinition trainingDefinition)
	{
		this.trainingDefinition = trainingDefinition;
		// When the player has unspent ability points, the card grid, skill button and
		// train-more-off groups play forward in place of a plain refresh.
		if( SkillsLogic.CountOfAllAvailableAbilityPoints( trainingDefinition.selectedPlayer ) > 0 )
		{
			playTween.tweenGroup = cardGridTweenGroup;
			playTween.Play(true);
			
			playTween.tweenGroup = skillButtonTweenGroup;
			playTween.Play(true);
			
			playTween.tweenGroup = trainMoreButtonOffTweenGroup;
			playTween.Play(true);
		}
		else
		{
			RefreshDisplay(trainingDefinition);
		}
	}

	public void RefreshDisplay(TrainingCommand.TrainingDefinition trainingDefinition)
	{		
		// A maxed player keeps the layout set by DisplayMaxedAttributes untouched.
		if( RosterLogic.AllAttributesMaxed( trainingDefinition.selectedPlayer ) )
			return;
		
		//Show Train button
		trainButton.gameObject.SetActive(trainingDefinition.selectedPlayer != null && trainingDefinition.selectedCards.Count > 0);

		//Show Card Section
		int cardCount = GetTotalCardCount(trainingDefinition);
		// This counts the cards the player owns for the role, not the selected ones; a zero swaps
		// the card section for the noCards object.
		bool boolIsCardSelectionVisibel = cardCount != 0;
		cardSelectionSection.SetActive(boolIsCardSelectionVisibel);
		
		noCards.SetActive(!boolIsCardSelectionVisibel);
		
		// tapToTrain is updated only while the card section is visible, and it shows while no card
		// is selected.
		if( boolIsCardSelectionVisibel )
			tapToTrain.SetActive(trainingDefinition.selectedCards.Count == 0);
	}
	
	public void HideBonusDisplay()
	{
		currentBonusDisplay.SetActive(false);
	}
	
	public Transform GetCardTransform(TrainingCardResult result)
	{
		foreach( TrainingCardHolder holder in cardHolders )
		{
			if(holder != null && holder.Card == result)
				return holder.transform;
		}
		return null;
	}
	
	public IEnumerator PlayBonusIntroEffects()
	{
		// A multiplier of 0.25 becomes "+25%" on both labels; zero or less skips the whole
		// sequence.
		float bonus = TrainingLogic.GetCardHandBonusMultiplier( trainingDefinition.selectedCards );
		if( bonus > 0 )
		{
			currentBonusDisplay.SetActive(true);
			bonusEffectsVFX.SetActive(true);
			bonusAmountEcho.text = bonusAmount.text = "+" + (bonus * 100).ToString() + "%";
			bonusDisplayText.text = TrainingLogic.GetCardHandBonusString( trainingDefinition.selectedCards );
			
			playTween.tweenGroup = 1;
			playTween.Play(true);
			// Group 2 starts after the intro length plus the post-intro delay, which is 2.25 s
			// with the defaults.
			yield return new WaitForSeconds(bonusIntroLengthSeconds);
			yield return new WaitForSeconds(bonusPostIntroDelaySeconds);
			
			playTween.tweenGroup = 2;
			playTween.Play(true);
		}
	}
	
	public IEnumerator StellarWorkout()
	{
		Color effectColor;
		// A Batter takes the batting ability's color; every other role takes the fielding
		// ability's color.
		if( trainingDefinition.selectedPlayer.role == PlayerRole.Batter )
		{
			effectColor = GameColors.Instance.GetColorForBuffType( SkillsMap.GetAbilityForEffectTypeBatting( BuffEffectType.StellarWorkout ) );
		}
		else
		{
			effectColor = GameColors.Instance.GetColorForBuffType( SkillsMap.GetAbilityForEffectTypeFielding( BuffEffectType.StellarWorkout ) );
		}
		
		// The widgets are recolored before the tween starts, so the animation plays in the buff
		// color.
		for( int i = 0 ; i < stellarWorkoutColoringWidgets.Length; i++ )
		{
			stellarWorkoutColoringWidgets[i].color = effectColor;
		}
		
		PlayTween(stellarWorkoutTweenGroup);
		while(tweenIsPlaying)
			yield return null;
		
	}
	
	public TrainingCardEffects CreateTrainingCardEffects(Transform from, Transform to, string bonusValueText)
	{
		// The effects object is created as a child of the panel, and its scale is forced to one
		// after Init.
		GameObject newEffects = NGUITools.AddChild(gameObject, cardEffectsPrefab);
		TrainingCardEffects newTrainingCardEffects = newEffects.GetComponent<TrainingCardEffects>();
		newTrainingCardEffects.Init(from, to, bonusValueText);
		
		newEffects.transform.localScale = Vector3.one;
		newEffects.transform.parent = gameObject.transform;
		
		return newTrainingCardEffects;
	}
	
	public void HidePanelForPlayerRename(bool hide)
	{
		// true picks the hide group and false picks the show group; both play forward.
		int tweenGroup = hide ? hidePanelForRenameTweenGroup : showPanelForRenameTweenGroup;
		PlayTweenHelper.PlayTweenGroup(playTween, tweenGroup, AnimationOrTween.Direction.Forward);
	}
}
