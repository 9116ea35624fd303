/*
 * Card picker for a training session that shows a TrainingDefinition's cards filtered by a
 * category tab, with batter or pitcher tabs and counts, and marks cards already in the
 * definition's selected list. Init shows every category, and UpdateCardsDisplay switches category
 * or definition. Both rebuild the grid through InitCards, which clears the old card objects and
 * builds new ones from TrainingLogic. One ClickListener receives the fixed buttons from
 * CreateClickListener, plus each card and its release button as they are created. The panel also
 * steps through a list of tutorial overlays, and its enter and exit coroutines wait until their
 * tween group finishes.
 */
#pragma warning disable 0414

using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Beebyte.Obfuscator;

using Baseball.DAO.Results;

public class TrainingAddCardPanel : BasePanel
{
	#region Public Scene References

	// stuff in here is intended to be public
	// if you need to add a reference through the editor, do it here
	// if you need a public getter/setter or member function, do it at the very bottom

	public GameObject playerEntryPrefab;
	public GameObject cardPrefab;

	public GameObject batterButtonSection;
	public GameObject pitcherButtonSection;
	public GameObject noCardsParent;

	public UIButton allButton;
	public UIButton battingLuckButton;
	public UIButton battingPowerButton;
	public UIButton battingVisionButton;
	public UIButton battingAllButton;
	public UIButton pitchingFocusButton;
	public UIButton pitchingSpeedButton;
	public UIButton pitchingMojoButton;
	public UIButton pitchingAllButton;
	public UIButton storeButton;

	public UILabel allButtonLabel;
	public UILabel battingLuckButtonLabel;
	public UILabel battingPowerButtonLabel;
	public UILabel battingVisionButtonLabel;
	public UILabel battingAllButtonLabel;
	public UILabel pitchingFocusButtonLabel;
	public UILabel pitchingSpeedButtonLabel;
	public UILabel pitchingMojoButtonLabel;
	public UILabel pitchingAllButtonLabel;

	public UISprite battingLuckSprite;
	public UISprite battingPowerSprite;
	public UISprite battingVisionSprite;
	public UISprite battingAllSprite;
	public UISprite pitchingFocusSprite;
	public UISprite pitchingSpeedSprite;
	public UISprite pitchingMojoSprite;
	public UISprite pitchingAllSprite;

	public UIScrollView scrollView;
	public UIGrid cardGrid;

	public UILabel selectedCount;

	public UIPlayTween playTween;
	/// <summary>
	/// These are the tween groups for TransitionPanelIn and TransitionPanelOut; the coroutines wait
	/// for playTween to report that it has finished.
	/// </summary>
	public int exitTweenGroup;
	public int enterTweenGroup;
	public int hidePanelForRenameTweenGroup = 801;
	public int showPanelForRenameTweenGroup = 802;

	public UIPlayTween buttonTogglePlayTween;

	[Header("FTE")]
	public UIButton fteClick;
	public List<GameObject> fteSteps;
	public BoxCollider2D fteClickCollider;
	#endregion

	#region Private Data

	/// <summary>
	/// Created with the panel; the fixed buttons and every card object are attached to this same
	/// instance.
	/// </summary>
	private ClickListener click = new ClickListener();
	/// <summary>
	/// Holds the card objects currently in the grid; ClearCards destroys and empties it on every
	/// rebuild.
	/// </summary>
	private List<GameObject> allCards = new List<GameObject>();
	private TrainingCommand.TrainingDefinition trainingDefinition;

	/// <summary>
	/// The category of the visible cards, used as the previous tab when toggling and to skip
	/// rebuilds when the category is unchanged.
	/// </summary>
	private TrainingCardAttribute currentCategory;

	private GameObject currentFTEStep;
	/// <summary>
	/// The index of the next tutorial step AdvanceFTE will show.
	/// </summary>
	private int fteIndex;

	/// <summary>
	/// True from PlayTween until OnTweenFinished; the transition coroutines poll it.
	/// </summary>
	private bool tweenIsPlaying;
	#endregion

	#region Public Interface

	public static TrainingAddCardPanel Create()
	{
		return PanelHelper.Create<TrainingAddCardPanel>("PlayerTrainingCardsPanel", UIRoot.Scaling.ConstrainedOnMobiles);
	}

	/// <summary>
	/// Instantiates the click listener. Details to be set in Awake()
	/// </summary>
	/// <returns>The click listener.</returns>
	public ClickListener CreateClickListener()
	{
		click.Attach(allButton);
		click.Attach(battingLuckButton);
		click.Attach(battingPowerButton);
		click.Attach(battingVisionButton);
		click.Attach(battingAllButton);
		click.Attach(pitchingFocusButton);
		click.Attach(pitchingSpeedButton);
		click.Attach(pitchingMojoButton);
		click.Attach(pitchingAllButton);
		click.Attach(storeButton);

		return click;
	}

	public void Init(TrainingCommand.TrainingDefinition trainingDefinition)
	{
		this.trainingDefinition = trainingDefinition;

		InitCards(trainingDefinition.selectedCards.Count, TrainingCardAttribute.None, trainingDefinition);

		// If the previous category was already None, PlayToggleTweens played the All button
		// forward and then back, and this replay leaves it forward.
		buttonTogglePlayTween.tweenTarget = GetButtonForCategory(TrainingCardAttribute.None).gameObject;
		buttonTogglePlayTween.Play(true);
	}

	public void UpdateCardsDisplay(int selectedAmount, TrainingCardAttribute category, TrainingCommand.TrainingDefinition trainingDefinition)
	{
		// Definitions are compared by reference, so a different object with equal content still
		// triggers a rebuild; when neither has changed, the cards and the count label stay as they
		// were.
		if (category != currentCategory || this.trainingDefinition != trainingDefinition)
		{
			InitCards(selectedAmount, category, trainingDefinition);
		}

		scrollView.ResetPosition();
	}
	#endregion

	#region Cards

	private void InitCards(int selectedAmount, TrainingCardAttribute category, TrainingCommand.TrainingDefinition trainingDefinition)
	{
		this.trainingDefinition = trainingDefinition;

		InitButtonLabels(trainingDefinition);

		// This must run before currentCategory is updated, because it needs the old tab to reverse
		// that tab's highlight.
		PlayToggleTweens(currentCategory, category);
		currentCategory = category;

		UpdateCount(selectedAmount);
		// Old cards are cleared before new ones are added; otherwise the grid would hold both.
		ClearCards(); 
			
		if (category == TrainingCardAttribute.None)
		{
			AddAllTrainingCards();
		}
		else
		{
			AddTrainingCards(category);
		}

		// The empty placeholder shows only when the chosen category produced no cards.
		if (allCards.Count == 0)
		{ 
			noCardsParent.SetActive(true);
		}
		else
		{ 
			noCardsParent.SetActive(false);
		}

		UpdateCardDisplay();

		StartCoroutine(OneTick(cardGrid));
	}

	private void InitButtonLabels(TrainingCommand.TrainingDefinition trainingDefinition)
	{
		// Only the section that matches the training type is shown, and only its labels are
		// filled.
		bool isBatter = trainingDefinition.trainingType == TrainingCommand.TrainingType.Batter;

		batterButtonSection.SetActive(isBatter);
		pitcherButtonSection.SetActive(!isBatter);

		allButtonLabel.text = GetTotalCardCountString(trainingDefinition, isBatter);

		if (isBatter)
		{
			// A category missing from allCards shows "0" instead of failing on the lookup.
			battingLuckButtonLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.BattingLuck) ? trainingDefinition.allCards[TrainingCardAttribute.BattingLuck].Count.ToString() : "0";
			battingPowerButtonLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.BattingPower) ? trainingDefinition.allCards[TrainingCardAttribute.BattingPower].Count.ToString() : "0";
			battingVisionButtonLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.BattingVision) ? trainingDefinition.allCards[TrainingCardAttribute.BattingVision].Count.ToString() : "0";
			battingAllButtonLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.BattingAll) ? trainingDefinition.allCards[TrainingCardAttribute.BattingAll].Count.ToString() : "0";
		}
		else
		{
			pitchingFocusButtonLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.PitchingFocus) ? trainingDefinition.allCards[TrainingCardAttribute.PitchingFocus].Count.ToString() : "0";
			pitchingSpeedButtonLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.PitchingSpeed) ? trainingDefinition.allCards[TrainingCardAttribute.PitchingSpeed].Count.ToString() : "0";
			pitchingMojoButtonLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.PitchingMojo) ? trainingDefinition.allCards[TrainingCardAttribute.PitchingMojo].Count.ToString() : "0";
			pitchingAllButtonLabel.text = trainingDefinition.allCards.ContainsKey(TrainingCardAttribute.PitchingAll) ? trainingDefinition.allCards[TrainingCardAttribute.PitchingAll].Count.ToString() : "0";
		}
	}

	private void PlayToggleTweens(TrainingCardAttribute previousCategory, TrainingCardAttribute newCategory)
	{
		// The new tab plays forward and the old tab backward, reusing one UIPlayTween by swapping
		// its target.
		buttonTogglePlayTween.tweenTarget = GetButtonForCategory(newCategory).gameObject;
		buttonTogglePlayTween.Play(true);

		buttonTogglePlayTween.tweenTarget = GetButtonForCategory(previousCategory).gameObject;
		buttonTogglePlayTween.Play(false);
	}

	private UIButton GetButtonForCategory(TrainingCardAttribute category)
	{
		switch (category)
		{
			case TrainingCardAttribute.BattingVision:
				return battingVisionButton;
			case TrainingCardAttribute.BattingPower:
				return battingPowerButton;
			case TrainingCardAttribute.BattingLuck:
				return battingLuckButton;
			case TrainingCardAttribute.BattingAll:
				return battingAllButton;
			case TrainingCardAttribute.PitchingSpeed:
				return pitchingSpeedButton;
			case TrainingCardAttribute.PitchingFocus:
				return pitchingFocusButton;
			case TrainingCardAttribute.PitchingMojo:
				return pitchingMojoButton;
			case TrainingCardAttribute.PitchingAll:
				return pitchingAllButton;
			// None, and any value not listed above, maps to the All button.
			default:
				return allButton;
		}
	}

	private void AddAllTrainingCards()
	{
		bool isBatter = trainingDefinition.trainingType == TrainingCommand.TrainingType.Batter;

		List<TrainingCardAttribute> categories = new List<TrainingCardAttribute>();
		// The batter order is Vision, Power, Luck, All and the pitcher order is Speed, Mojo,
		// Focus, All; cards appear grouped in this order.
		categories.Add(isBatter ? TrainingCardAttribute.BattingVision : TrainingCardAttribute.PitchingSpeed);
		categories.Add(isBatter ? TrainingCardAttribute.BattingPower : TrainingCardAttribute.PitchingMojo);
		categories.Add(isBatter ? TrainingCardAttribute.BattingLuck : TrainingCardAttribute.PitchingFocus);
		categories.Add(isBatter ? TrainingCardAttribute.BattingAll : TrainingCardAttribute.PitchingAll);

		foreach (TrainingCardAttribute category in categories)
		{
			AddTrainingCards(category);
		}
	}

	private void AddTrainingCards(TrainingCardAttribute category)
	{
		// Cards come from TrainingLogic, not from trainingDefinition.allCards, which only feeds
		// the tab counts. This local list hides the field of the same name, which is why the field
		// is reached through this.allCards below.
		List<TrainingCardResult> allCards = TrainingLogic.AllCardsOfCategory(category).ToList();
		// Cards are sorted by value in descending order, so the strongest card of the category
		// comes first.
		allCards.Sort((a,b) => b.value.CompareTo(a.value));

		int cardNumber = 0;

		foreach (TrainingCardResult card in allCards)
		{
			GameObject cardObject = NGUITools.AddChild(cardGrid.gameObject, cardPrefab);

			// For example, the eighth card of a category whose value is 2 becomes "<name>_2_007";
			// the zero padding keeps "010" after "009" when names are compared as strings.
			string fixedName = string.Format("{0}_{1}_{2:D3}", cardObject.name, (int)category, cardNumber);
			cardObject.name = fixedName;

			TrainingCardHolder holder = cardObject.GetComponent<TrainingCardHolder>();
			// Selection state is looked up in trainingDefinition.selectedCards by id.
			holder.Init(card, IsCardSelected(card.id));

			this.allCards.Add(cardObject);

			click.Attach(cardObject);
			click.Attach(holder.releaseButton);

			cardNumber++;
		}
	}

	private void UpdateCardDisplay()
	{
		bool isBatter = trainingDefinition.trainingType == TrainingCommand.TrainingType.Batter;

		if (isBatter)
		{
			battingLuckSprite.spriteName = AtlasHelper.battingLuckSprite;
			battingPowerSprite.spriteName = AtlasHelper.battingPowerSprite;
			battingVisionSprite.spriteName = AtlasHelper.battingVisionSprite;
		}
		else
		{
			pitchingFocusSprite.spriteName = AtlasHelper.pitchingFocusSprite;
			pitchingSpeedSprite.spriteName = AtlasHelper.pitchingSpeedSprite;
			pitchingMojoSprite.spriteName = AtlasHelper.pitchingMojoSprite;
		}
	}

	public void UpdateCount(int count)
	{
		// The denominator is fixed, so a count of 3 gives "3 / 5".
		selectedCount.text = string.Format("{0} / 5", count.ToString());
	}

	public void DeselectCard(TrainingCardResult card)
	{
		// Cards are matched by id rather than by object, so every displayed holder for that card
		// is deselected; objects without a holder are skipped.
		foreach (GameObject cardObject in allCards)
		{
			TrainingCardHolder cardHolder = cardObject.GetComponent<TrainingCardHolder>();
			if (cardHolder == null) { continue; }

			if (cardHolder.Card.id == card.id)
			{
				Debug.LogWarning(cardHolder.Card.id + " + " + card.id);
				cardHolder.Deselect();
			}
		}
	}
	#endregion

	#region FTE

	public bool AdvanceFTE()
	{
		if (currentFTEStep != null)
		{
			currentFTEStep.SetActive(false);
		}

		// This is true once fteIndex reaches the step count: with three steps, the fourth and
		// later calls hide the click target and return false.
		if (fteIndex + 1 > fteSteps.Count)
		{
			fteClick.gameObject.SetActive(false);

			currentFTEStep = null;
			return false;
		}

		// The click target stays disabled until the step's tween finishes, and a step without a
		// UIPlayTween leaves it disabled.
		fteClickCollider.enabled = false;

		currentFTEStep = fteSteps[fteIndex];
		UIPlayTween tween = currentFTEStep.GetComponent<UIPlayTween>();

		if (tween != null)
		{
			tween.tweenGroup = 8;
			// The final true makes the handler one-shot in NGUI, so handlers do not pile up across
			// steps.
			EventDelegate.Add(tween.onFinished, 
				() => 
				{ 
					Debug.LogWarning("NOW");
					fteClickCollider.enabled = true; 
				}, true);
			tween.Play(true);
		}

		currentFTEStep.SetActive(true);

		fteIndex++;
		return true;
	}

	public void ShowLastFTEStep()
	{
		if (fteSteps.Count <= 0) { return; }

		fteClick.gameObject.SetActive(true);

		// This jumps straight to the final step without changing fteIndex; an empty list is
		// ignored above.
		currentFTEStep = fteSteps[fteSteps.Count - 1];
		currentFTEStep.SetActive(true);
	}

	public void ReleaseLastFTEStep()
	{
		// There is nothing to hide when no step is current.
		if (currentFTEStep == null) { return; }

		currentFTEStep.SetActive(false);
		fteClick.gameObject.SetActive(false);
	}
	#endregion

	#region Utils

	private string GetTotalCardCountString(TrainingCommand.TrainingDefinition trainingDefinition, bool isBatter)
	{
		int totalCount = 0;
		
		// Only the four categories of the current role are summed; for example, BattingLuck 2,
		// BattingAll 1 and PitchingSpeed 4 give "3" for a batter.
		foreach (KeyValuePair<TrainingCardAttribute, List<TrainingCardResult>> pair in trainingDefinition.allCards)
		{
			if (isBatter)
			{
				totalCount += pair.Key == TrainingCardAttribute.BattingAll || pair.Key == TrainingCardAttribute.BattingLuck || pair.Key == TrainingCardAttribute.BattingPower || pair.Key == TrainingCardAttribute.BattingVision ? pair.Value.Count : 0;
			}
			else
			{
				totalCount += pair.Key == TrainingCardAttribute.PitchingAll || pair.Key == TrainingCardAttribute.PitchingFocus || pair.Key == TrainingCardAttribute.PitchingMojo || pair.Key == TrainingCardAttribute.PitchingSpeed ? pair.Value.Count : 0;
			}
		}

		return totalCount.ToString();
	}

	private void ClearCards()
	{
		foreach (GameObject cardObject in allCards)
		{
			// Unity destroys objects at the end of the frame, so they remain under the grid until
			// then.
			Destroy(cardObject.gameObject);
		}

		allCards.Clear();
	}

	private bool IsCardSelected(long id)
	{
		// The selected cards are scanned linearly by id, and an empty selection returns false.
		foreach (TrainingCardResult card in trainingDefinition.selectedCards)
		{
			if (card.id == id)
			{
				return true;
			}
		}

		return false;
	}
	#endregion

	public IEnumerator TransitionPanelOut()
	{
		PlayTween(exitTweenGroup);

		while (tweenIsPlaying)
		{
			yield return null;
		}
	}

	public IEnumerator TransitionPanelIn()
	{
		PlayTween(enterTweenGroup);

		while (tweenIsPlaying)
		{
			yield return null;
		}
	}

	public void HidePanelForPlayerRename(bool hide)
	{
		int group = hide ? hidePanelForRenameTweenGroup : showPanelForRenameTweenGroup;
		// The group plays forward without waiting for it to finish.
		PlayTweenHelper.PlayTweenGroup(playTween, group, AnimationOrTween.Direction.Forward);
	}

	private void PlayTween(int tweenGroup)
	{
		playTween.tweenGroup = tweenGroup;
		tweenIsPlaying = true;

		// The handler is added on each play and removed in OnTweenFinished, so only one is
		// attached at a time.
		EventDelegate.Add(playTween.onFinished, OnTweenFinished);
		playTween.Play(true);
	}

	void OnTweenFinished()
	{
		EventDelegate.Remove(playTween.onFinished, OnTweenFinished);
		tweenIsPlaying = false;
	}
}
