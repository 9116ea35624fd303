using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TORRIFEN.Extensions;

using Baseball.DAO.Results;

public static class TrainingLogic
{
	#region Training Card Functions
	
	/// <summary>
	/// None acts as a wildcard and yields every card. Iteration is lazy, so the session list is
	/// read at enumeration time and must not change while it is being walked.
	/// </summary>
	public static IEnumerable<TrainingCardResult> AllCardsOfCategory(TrainingCardAttribute category) {
		foreach(var tcr in ApplicationSession.Instance.trainingCards) {
			if(category == TrainingCardAttribute.None) {
				yield return tcr;
			} else if(tcr.attribute == category) {
				yield return tcr;
			}
 
		}
	}
	
	public static IEnumerable<TrainingCardResult> AllPitcherCards {
		get {
			foreach(var tcr in ApplicationSession.Instance.trainingCards) {
				if(tcr.attribute == TrainingCardAttribute.PitchingAll ||
				   tcr.attribute == TrainingCardAttribute.PitchingFocus ||
				   tcr.attribute == TrainingCardAttribute.PitchingMojo ||
				   tcr.attribute == TrainingCardAttribute.PitchingSpeed
				) {
					yield return tcr;
				}
			}
		}
	}
	
	public static IEnumerable<TrainingCardResult> AllBatterCards {
		get {
			foreach(var tcr in ApplicationSession.Instance.trainingCards) {
				if(tcr.attribute == TrainingCardAttribute.BattingAll ||
				   tcr.attribute == TrainingCardAttribute.BattingLuck ||
				   tcr.attribute == TrainingCardAttribute.BattingPower ||
				   tcr.attribute == TrainingCardAttribute.BattingVision
				) {
					yield return tcr;
				}
			}
		}
	}
	
	#endregion
	
	public static PlayerRole GetPlayerRoleFromTrainingCardAttribute(TrainingCardAttribute trainingCardAttribute)
	{
		switch(trainingCardAttribute)
		{
			case TrainingCardAttribute.BattingVision:
			case TrainingCardAttribute.BattingPower:
			case TrainingCardAttribute.BattingLuck:
			case TrainingCardAttribute.BattingAll:
				return PlayerRole.Batter;
			case TrainingCardAttribute.PitchingFocus:
			case TrainingCardAttribute.PitchingSpeed:
			case TrainingCardAttribute.PitchingMojo:
			case TrainingCardAttribute.PitchingAll:
				return PlayerRole.Pitcher;
			// Unrecognised attributes, including None, are logged and map to PlayerRole.None
			// rather than throwing.
			default:
				Debug.Log("enum value of " + trainingCardAttribute + " is not recognized to get player role from");
				return PlayerRole.None;
		}
	}
	
	public static void HandleTraining(ApplyTrainingCardsRequest applyRequest, PlayerResult player)
	{
		var rosterPlayer = ApplicationSession.Instance.activeUser.roster.players.Find(
			p => p.id == player.id
		);
		// The index is read before the null check. When the player is not on the roster it is -1,
		// and it is only used inside the check.
		int playerIndex = ApplicationSession.Instance.activeUser.roster.players.IndexOf(rosterPlayer);
		if(rosterPlayer != null)
		{
			// we are replacing him in the list because if we remove and re-add he goes to the end of the list, subtly changing the roster view
			ApplicationSession.Instance.activeUser.roster.players[playerIndex] = player;
		}
		
		// training cards used must be removed from session
		foreach(var id in applyRequest.args.trainingCardIds)
		{
			// Ids with no matching card are skipped, and each id removes at most one card.
			var removalCard = ApplicationSession.Instance.trainingCards.Find(
				t => t.id == id
			);
			if(removalCard != null)
			{
				ApplicationSession.Instance.trainingCards.Remove(removalCard);
			}
		}
		
		UserLogic.BalanceUpdate(applyRequest.response.result.balance);
		
	}
	
	/// <summary>
	/// keys will be member variables of <c cref="TrainingCardResult"/>
	/// </summary>
	/// <returns>
	/// A list of training cards by their enum key, where each item has all the cards known of that kind
	/// </returns>
	public static Dictionary<TrainingCardAttribute, List<TrainingCardResult>> CardsByType {
		get {
			// This builds a new dictionary on every access. Attributes with no cards have no
			// entry, so callers must check ContainsKey before indexing.
			var cards = new Dictionary<TrainingCardAttribute, List<TrainingCardResult>>();
			foreach(var t in ApplicationSession.Instance.trainingCards) {
				if(cards.ContainsKey(t.attribute)) {
					cards[t.attribute].Add(t);
				} else {
					var tempList = new List<TrainingCardResult>();
					tempList.Add(t);
					cards.Add(t.attribute, tempList);
				}
			}
			
			return cards;
		}
	}
	
	public static bool IsComboCard(TrainingCardResult trainingCard)
	{
		return trainingCard.attribute == TrainingCardAttribute.BattingAll || trainingCard.attribute == TrainingCardAttribute.PitchingAll;
	}
	
	// Skill Trees
	public static bool ShowSkillTree(PlayerResult beforeTraining, PlayerResult afterTraining)
	{
		
		var milestones = PlayerMileStonesForPlayer( afterTraining );
		string prop;
		
		//determine if batter or pitcher
		var isBatter = beforeTraining.role == PlayerRole.Batter;
		
		//get training stats from before training
		var preTrainingFirstAttribute = isBatter ? beforeTraining.bVisionLevel : beforeTraining.pFocusLevel;
		var preTrainingSecondAttribute = isBatter ? beforeTraining.bPowerLevel : beforeTraining.pSpeedLevel;
		var preTrainingThirdAttribute = isBatter ? beforeTraining.bLuckLevel : beforeTraining.pLuckLevel;
		
		//get training stats from after training result
		var postTrainingFirstAttribute = isBatter ? afterTraining.bVisionLevel : afterTraining.pFocusLevel;
		var postTrainingSecondAttribute = isBatter ? afterTraining.bPowerLevel : afterTraining.pSpeedLevel;
		var postTrainingThirdAttribute = isBatter ? afterTraining.bLuckLevel : afterTraining.pLuckLevel;
		
		prop = isBatter ? "BattingVision" : "PitchingFocus";
		foreach(var milestone in milestones[prop])
		{
			// A milestone counts only if it lies in the range above the old level up to and
			// including the new one. Going from 4 to 6 counts milestones at 5 and 6 but not at 4.
			// Every key indexed below must exist in the milestone dictionary, or the lookup
			// throws.
			if(milestone.level > preTrainingFirstAttribute && milestone.level <= postTrainingFirstAttribute)
			{
				return true;
			}
		}
		
		prop = isBatter ? "BattingPower" : "PitchingSpeed";
		foreach(var milestone in milestones[prop])
		{
			if(milestone.level > preTrainingSecondAttribute && milestone.level <= postTrainingSecondAttribute)
			{
				return true;
			}
		}
		
		prop = isBatter ? "BattingLuck" : "PitchingMojo";
		foreach(var milestone in milestones[prop])
		{
			if(milestone.level > preTrainingThirdAttribute && milestone.level <= postTrainingThirdAttribute)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public static int CalculateSkillCount(PlayerResult player, int level, string key)
	{
		// Determine how many skills players should have at level
		var skillCount = 0;
		// How many skills do the player currently have in key?
		var playerSkillCount = 0;
		
		var milestones = PlayerMileStonesForPlayer(player);
		
		// Milestones at 3, 6 and 9 with level 7 give 2. A player holding 1 skill then returns 1.
		// The result goes negative if the player holds more skills than milestones reached.
		foreach(var milestone in milestones[key])
		{
			if(milestone.level <= level)
			{
				skillCount++;
			}
		}
		
		if(player.skills.ContainsKey(key))
		{
			playerSkillCount = player.skills[key].Count;
		}
	
		// diff
		return (skillCount-playerSkillCount);
	}
	
	public static Dictionary<string, List<TrainingMilestoneResult>> PlayerMileStonesForPlayer(PlayerResult player)
	{
	    // Any role other than Batter, including None, takes the pitcher tables. Any specialization
	    // other than Starter uses the reliever table.
	    if(player.role == PlayerRole.Batter) {
	      return ApplicationSession.Instance.settings.batterSkills;
	    } else {
	      return player.specialization == PlayerSpecialization.Starter ? ApplicationSession.Instance.settings.starterSkills : ApplicationSession.Instance.settings.relieverSkills;
	    }
	}
	
	public static void UpdateTrainingCards(List<TrainingCardResult> trainingCardResults)
    {
        foreach(var card in trainingCardResults)
        {
            // Cards are appended without a duplicate check, so adding the same card twice lists it
            // twice.
            ApplicationSession.Instance.trainingCards.Add(card);
        }
    }
	
	public static PlayerCardHolder.SelectionType IsCardSelected(long id, CombinePlayersCommand.CombineDefinition combineDefinition)
	{
		foreach(var card in combineDefinition.selectedCards)
		{
			// The match is on player id, so it stays valid even when the card object is a
			// different instance.
			if(card.Player.id == id) {
				return PlayerCardHolder.SelectionType.Removeable;
			}
		}
		
		return PlayerCardHolder.SelectionType.None;
	}
	
	/// <summary>
	/// Checks the training cards to see if it has matching cards by value.
	/// </summary>
	/// <returns>
	/// <c>true</c>, if for pair was checked, <c>false</c> otherwise.
	/// </returns>
	/// <param name='cards'>
	/// A list of training card results evaluated
	/// </param>
	private static bool CheckForPair(List<TrainingCardResult> cards)
	{
		// The count must be exactly 2, so a group of three or four is not a pair. A full house
		// therefore needs separate groups of exactly 3 and exactly 2, as in 5,5,5,2,2.
		return cards.GroupBy(
				card => card.value
			).Any(
				group => group.Count() == 2 // meaning we have secondary group where all entries art the same amount, if no secondary group then no pair
			);
	}
	
	/// <summary>
	/// Checks the training cards to see if it has 3 matching pairs by value.
	/// </summary>
	/// <returns>
	/// <c>true</c>, if for three of a kind was checked, <c>false</c> otherwise.
	/// </returns>
	/// <param name='cards'>
	/// A list of training cards evaluated
	/// </param>
	private static bool CheckForThreeOfAKind(List<TrainingCardResult> cards)
	{
		return cards.GroupBy(
				card => card.value
			).Any(
				group => group.Count() == 3 // meaning we have secondary group where all entries art the same amount, if no secondary group then no three of a kind
			);
	}
	
	private static bool EvaluateHand(List<TrainingCardResult> cards, CardHand hand)
	{
		switch(hand)
		{
		case CardHand.FiveOfAKind:
			// List must have 5 cards in it
			return cards.GroupBy(
				card => card.value
			).Any(
				group => group.Count() == 5
			);
		case CardHand.FourOfAKind:
			// List must have 4 cards in it
			return cards.GroupBy(
				card => card.value
			).Any(
				group => group.Count() == 4
			);
		case CardHand.FullHouse:
			// List must have 3 cards of the same value and 2 cards of the same value
			return (CheckForPair(cards) && CheckForThreeOfAKind(cards));
		// Combo cards never count toward a flush, and a flush needs exactly five cards of one
		// attribute, so six of the same attribute is not a flush.
		case CardHand.Flush:
			// List must have 5 attribute cards (batting, pitching) in it
			return cards.Where(
				c => c.attribute != TrainingCardAttribute.BattingAll && c.attribute != TrainingCardAttribute.PitchingAll
			).GroupBy(
				card => card.attribute
			).Any(
				group => group.Count() == 5
			);		
		default:
			return false;
		}
		
	}
	
	/// <summary>
	/// The member names are used as keys in trainingHandBonusTable through ToString, so renaming
	/// one drops its bonus. The declaration order does not set priority.
	/// </summary>
	public enum CardHand{
		FiveOfAKind,
		FullHouse,
		FourOfAKind,
		Flush
	}
	
	private static float GetCardHandBonusFromTable(CardHand hand)
	{
		// A missing key logs an error and contributes 0 rather than throwing, so that hand
		// silently pays nothing.
		if (!ApplicationSession.Instance.settings.trainingHandBonusTable.ContainsKey(hand.ToString())){
			Debug.LogError("Tried to get card hand bonus using bad key: " + hand.ToString());
			return 0;
		} else {
			return (float)ApplicationSession.Instance.settings.trainingHandBonusTable[hand.ToString()];
		}
	}
	
	/// <summary>
	/// Given a list of cards, determine whay value multiplier they result in based on the values in the settings for each hand type.
	/// </summary>
	/// <returns>
	/// A float representing the card hand multiplier (0.1f = 10%, 0.2f = 20%, etc...) based on the highest level hand in the settings table.
	/// </returns>
	/// <param name='cards'>
	/// Cards.
	/// </param>
	public static float GetCardHandBonusMultiplier(List<TrainingCardResult> cards)
	{
		float multiplier = 0;
		// With four cards only four-of-a-kind can match, since every other hand needs five.
		if(cards == null || cards.Count < 4) {
			// not enough cards for a hand value
			return multiplier;
		}
		
		// Five, four and full house are exclusive, and only the first match pays. A flush is added
		// on top, so a full house at 0.1 with a flush at 0.2 gives 0.3.
		if(EvaluateHand(cards, CardHand.FiveOfAKind)) {
			multiplier += GetCardHandBonusFromTable(CardHand.FiveOfAKind);
		}
		// didn't match Five of a kind, look for four or full house
		else if(EvaluateHand(cards, CardHand.FourOfAKind)) {
			multiplier += GetCardHandBonusFromTable(CardHand.FourOfAKind);
		}
		else if(EvaluateHand(cards, CardHand.FullHouse)) {
			multiplier += GetCardHandBonusFromTable(CardHand.FullHouse);
		}
		
		if(EvaluateHand(cards, CardHand.Flush)) {
			multiplier += GetCardHandBonusFromTable(CardHand.Flush);
		}
		
		return multiplier;
	}
	
	public static List<BuffResult> GetClubhousePerksForCards(PlayerBase player, List<TrainingCardResult> cards)
	{
		// Any role other than Batter, including None, gets pitcher perks.
		if(player.role == PlayerRole.Batter)
		{
			return BatterCardValues(cards);
		}
		else
		{
			return PitcherCardValues(cards);
		}
	}
	
	private static List<BuffResult> BatterCardValues(List<TrainingCardResult>cards)
	{
		// Check if we have a batting combo card, if so, return all batting clubhouse perks
		var batterCombo = cards.Find(
			tc => tc.attribute == TrainingCardAttribute.BattingAll
		);
		
		// A combo card grants every batting perk whatever else is held. Otherwise one perk is
		// granted per attribute present, and duplicates of an attribute add nothing more.
		if(batterCombo != null)
		{
			return RosterLogic.BuffsForAllTypes(ClubhousePerksLogic.AllBatterPerks);
		}
		
		// We don't have a combo card, so we now need more complicated logic.
		var allBuffTypes = new List<BuffEffectType>();
		
		var batPower = cards.Find(
			tc => tc.attribute == TrainingCardAttribute.BattingPower
		);
		if(batPower != null)
		{
			allBuffTypes.Add(BuffEffectType.ClubhousePerkBattingPower);
		}
		
		var batVision = cards.Find(
			tc => tc.attribute == TrainingCardAttribute.BattingVision
		);
		if(batVision != null)
		{
			allBuffTypes.Add(BuffEffectType.ClubhousePerkBattingVision);
		}
		
		var batLuck = cards.Find(
			tc => tc.attribute == TrainingCardAttribute.BattingLuck
		);
		if(batLuck != null)
		{
			allBuffTypes.Add(BuffEffectType.ClubhousePerkBattingLuck);
		}
		
		return RosterLogic.BuffsForAllTypes(allBuffTypes);
	}
	
	private static List<BuffResult> PitcherCardValues(List<TrainingCardResult>cards)
	{
		// Check if we have a pitching combo card, if so, return all pitching clubhouse perks
		var pitchCombo = cards.Find(
			tc => tc.attribute == TrainingCardAttribute.PitchingAll
		);
		
		// A combo card grants every pitching perk whatever else is held. Otherwise one perk is
		// granted per attribute present, and duplicates add nothing more.
		if(pitchCombo != null)
		{
			return RosterLogic.BuffsForAllTypes(ClubhousePerksLogic.AllPitcherPerks);
		}
		
		// We don't have a combo card, so we now need more complicated logic.
		var allBuffTypes = new List<BuffEffectType>();
		
		var pitchFocus = cards.Find(
			tc => tc.attribute == TrainingCardAttribute.PitchingFocus
		);
		if(pitchFocus != null)
		{
			allBuffTypes.Add(BuffEffectType.ClubhousePerkPitchingFocus);
		}
		
		var pitchSpeed = cards.Find(
			tc => tc.attribute == TrainingCardAttribute.PitchingSpeed
		);
		if(pitchSpeed != null)
		{
			allBuffTypes.Add(BuffEffectType.ClubhousePerkPitchingSpeed);
		}
		
		var pitchMojo = cards.Find(
			tc => tc.attribute == TrainingCardAttribute.PitchingMojo
		);
		if(pitchMojo != null)
		{
			allBuffTypes.Add(BuffEffectType.ClubhousePerkPitchingMojo);
		}
		
		return RosterLogic.BuffsForAllTypes(allBuffTypes);
	}
	
	
	public static string GetCardHandBonusString(List<TrainingCardResult> cards)
	{
		var cardHandBonusString = new StringBuilder();
		
		if(cards == null || cards.Count < 4) {
			// not enough cards for a hand value
			return string.Empty;
		}
		
		// This must follow the same order and exclusivity as GetCardHandBonusMultiplier, or the
		// label will not match the bonus paid, for example "FULL HOUSE + FLUSH".
		if(EvaluateHand(cards, CardHand.FiveOfAKind)) {
			cardHandBonusString.Append("FIVE-OF-A-KIND");
		}
		// didn't match Five of a kind, look for four or full house
		else if(EvaluateHand(cards, CardHand.FourOfAKind)) {
			cardHandBonusString.Append("FOUR-OF-A-KIND");
		}
		else if(EvaluateHand(cards, CardHand.FullHouse)) {
			cardHandBonusString.Append("FULL HOUSE");
		}
		
		if(EvaluateHand(cards, CardHand.Flush)) {
			if(cardHandBonusString.Length > 0) {
				cardHandBonusString.Append(" + ");
			}
			cardHandBonusString.Append("FLUSH");
		}
		
		return cardHandBonusString.ToString();
	}
	
	public static string GetFormattedTrainingCardBonusTextFromValue(int value, bool isPercentBonus)
	{
		var formattedString = "+" + value;
		if(isPercentBonus)
		{
			formattedString += "%";
		}
		return formattedString;
	}
	
	public static string GetFormattedTrainingCardBonusTextFromValue(float value, bool isPercentBonus)
	{
		// The % specifier multiplies by 100, so 0.25 gives "+25%". The "+#" format rounds to a
		// whole number, so 3.6 gives "+4".
		var formattedString = isPercentBonus ? "+##%" : "+#";
		return value.ToString(formattedString);
	}
	
	public static IntCurve GetTrainingPointsPerLevelCurve(List<Point2> trainingPointsPerLevel)
	{
		// load integer curve
		IntCurve curve = new IntCurve();
		curve.AddPoints(trainingPointsPerLevel);
		return curve;
	}
	
	public static IntCurve TrainingPointsPerLevelCurve
	{
		get
		{
			// The curve is rebuilt from settings on every access, so a loop over many levels
			// rebuilds it once per level.
			return GetTrainingPointsPerLevelCurve(ApplicationSession.Instance.settings.trainingPointsPerLevel);
		}
	}
	
	/// <summary>
	/// Get the number of training points that are required to get to level from level-1 to level.
	/// </summary>
	/// <returns>
	/// The training points.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	public static int GetTrainingPoints(int level)
	{
		var trainingPoints = TrainingPointsPerLevelCurve.Evaluate(level);
		
		return trainingPoints;
	}
	
	/// <summary>
	/// Gets the total amount of training points for all levels from 0 to the specified level.
	/// </summary>
	/// <returns>
	/// The training points total.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	public static int GetTrainingPointsTotal(int level)
	{
		// Level 0 returns 0 without reading the curve.
		if(level == 0) {
			return 0;
		 }
		
		return (from l in 0.Until(level) select GetTrainingPoints(l)).Sum();
	}
	
	/// <summary>
	/// Gets the total training points for all levels and all attributes for the specified player. 
	/// </summary>
	/// <returns>
	/// The training points total.
	/// </returns>
	/// <param name='p'>
	/// P.
	/// </param>
	/// 
	public static int GetTrainingPointsTotal(PlayerResult p)
	{
		int trainingPointTotalFirstAttribute = 0;
		int trainingPointTotalSecondAttribute = 0;
		// Each attribute's total is the points for its completed levels plus the points already
		// banked toward the next level. A role that is neither Batter nor Pitcher returns 0.
		if(p.role == PlayerRole.Batter)
		{
			
			trainingPointTotalFirstAttribute = GetTrainingPointsTotal(p.battingVision) + p.bVisionPoints +
				GetTrainingPointsTotal(p.battingPower) + p.bPowerPoints +
				GetTrainingPointsTotal(p.battingLuck) + p.bLuckPoints; 
			
		} 
		if(p.role == PlayerRole.Pitcher)
		{
			trainingPointTotalSecondAttribute = GetTrainingPointsTotal(p.pitchingFocus) + p.pFocusPoints +
				GetTrainingPointsTotal(p.pitchingSpeed) + p.pSpeedPoints +
				GetTrainingPointsTotal(p.pitchingMojo) + p.pLuckPoints;
		}
		
		return ( trainingPointTotalFirstAttribute + trainingPointTotalSecondAttribute ); 

	}
}
