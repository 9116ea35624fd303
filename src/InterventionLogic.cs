/*
 * Picks a manager intervention rule to show during the current game. Gating in CanShowIntervention
 * allows at most one intervention per inning, and only while the user's team bats. Rules are then
 * tried in their configured order against the inning, outs, runners, homerun meter, batter streaks
 * and bench. MarkInterventionShown must be called once a rule is shown so the inning is recorded
 * and the gate closes.
 */
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using UnityEngine;


public class InterventionLogic
{
	
	public InterventionLogic ()
	{
	}
	
	public static InterventionConfig.InterventionRule ManagerHasSomethingToSay() {
		if (!CanShowIntervention()) {
			return null;
		}
		
		// The first matching rule wins, so the order of rules in the config sets their priority.
		foreach (var rule in InterventionConfig.Instance.interventionRules) {
			if (IsInterventionMatch(rule, GameLogic.ScoreDifferential)) {
				return rule;
			}
		}
		
		return null;
	}

	private static bool IsInterventionMatch(InterventionConfig.InterventionRule rule, int scoreDifferential) {

		GameSession gameSession = ApplicationSession.Instance.activeGameSession;
		Inning inning = gameSession.game.inning;
		GamePlayer currentBatter = GameLogic.CurrentBatter;

		// rule.inning is a minimum: a rule for inning 7 also matches in innings 8 and later.
		if (inning.number < rule.inning)
			return false;
		if (!ValidateScoreDifferential(rule.scoreDifferential, scoreDifferential))
			return false;
		// Each nullable rule field acts as a wildcard when null and otherwise must equal the live
		// game value.
		if (!ValidateNullValue(rule.outs, inning.outCount))
			return false;
		if (!ValidateNullValue(rule.runnerOnFirst, PlayLogic.PlayerOnFirst))
			return false;
		if (!ValidateNullValue(rule.runnerOnSecond, PlayLogic.PlayerOnSecond))
			return false;
		if (!ValidateNullValue(rule.runnerOnThird, PlayLogic.PlayerOnThird))
			return false;
		if (!ValidateNullValue(rule.isHomerunMeterFull, GameLogic.IsHomerunMeterFull))
			return false;
		if (!ValidateNullValue(rule.isBatterHot, currentBatter.IsHotStreak))
			return false;
		if (!ValidateNullValue(rule.isBatterCold, currentBatter.IsColdStreak))
			return false;
		// The bench counts as having pinch hitters whenever the user team's bench list is
		// non-empty.
		if (!ValidateNullValue(rule.hasPinchHitters, GameLogic.UserTeam.bench.Count > 0))
			return false;

		return true;
	}

	public static void MarkInterventionShown() {

		GameSession gameSession = ApplicationSession.Instance.activeGameSession;
		gameSession.lastInterventionInning = gameSession.game.inning.number;
	}

	private static bool CanShowIntervention() {
		GameSession gameSession = ApplicationSession.Instance.activeGameSession;
		Inning inning = gameSession.game.inning;

		if (inning.number == gameSession.lastInterventionInning)
			return false;
		if (!GameLogic.IsUserTeamBatting)
			return false;
		return true;
	}


	private static bool ValidateNullValue(int? value, int comparisonValue)
	{
		if (!value.HasValue)
			return true;
		return value.Value == comparisonValue;
	}

	private static bool ValidateNullValue(bool? value, bool comparisonValue)
	{
		if (!value.HasValue)
			return true;
		return value.Value == comparisonValue;
	}

	private static bool ValidateScoreDifferential(InterventionConfig.InterventionRule.ScoreDifferential rule, int scoreDifferential)
	{
		if (rule == null)
			return true;
		// Both bounds are inclusive: bounds of -3 and 0 accept a differential of -3, -2, -1 or 0.
		// A rule without a differential accepts any score.
		return scoreDifferential >= rule.lowerBound && scoreDifferential <= rule.upperBound;
	}
}
