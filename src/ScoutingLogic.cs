/*
 * Turns the active user's team abilities and an opponent's bias values into team comparison values
 * passed through ClientCurveConfig's teamComparison curve, and looks up opponent players by id.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;
using Baseball.DAO.Game;

public class ScoutingLogic
{
	struct AttributedPlayer {
		public PlayerBase player;
		public int attributeValue;
	}

	public ScoutingLogic()
	{
	}

	public static float BattingBias(int opponentBattingBias)
	{
		// Batting strength adds bench ability to batting ability before any boost.
		float batting = ApplicationSession.Instance.activeUser.team.battingAbility + ApplicationSession.Instance.activeUser.team.benchAbility;
		if (UserLogic.IsTeamBattingBoosted) {
			batting = CalculateBoosted (batting);
		}

		float sum = opponentBattingBias + batting;

		float userBattingTeamComparisonValues = batting / sum;
		// The bias is (user - opponent) / (user + opponent): user 60 against opponent 40 gives 0.6
		// - 0.4 = 0.2 before the curve.
		float bias = userBattingTeamComparisonValues - opponentBattingBias / sum;
		return CalculateCurveValue(bias);
	}

	public static float PitchingBias(int opponentPitchingBias)
	{
		float pitching = ApplicationSession.Instance.activeUser.team.pitchingAbility;
		if (UserLogic.IsTeamPitchingBoosted) {
			pitching = CalculateBoosted (pitching);
		}
		float sum = opponentPitchingBias + pitching;
		float userBatterTeamComparisonValues = pitching / sum;
		float bias = userBatterTeamComparisonValues - opponentPitchingBias / sum;
		return CalculateCurveValue(bias);
	}

	public static PlayerBase OpponentPlayerById(long id, List<PlayerResult> playerList)
	{
		PlayerBase player = playerList.Find(pl => pl.id == id);
		
		if(player == null)
		{
			// Throws rather than returning null when no player has the id.
			throw new MissingComponentException("NO PLAYER FOUND WITH ID"+id);
		}
		
		return player;	
	}

	private static float CalculateCurveValue (float inputValue) {
		return ClientCurveConfig.Instance.teamComparison.CalculateCurveValue(inputValue);
	}

	private static float CalculateBoosted(float inputValue) {
		float boostPercent = 7.5f / 100;
		int boostByTier = 3;
		// Adds ceil(3 + 7.5% of the input): 100 becomes 100 + ceil(10.5) = 111.
		return inputValue + Mathf.Ceil (boostByTier+inputValue * boostPercent);
	}

}
