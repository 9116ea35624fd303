using UnityEngine;
using Baseball.DAO.Game;
using Baseball.DAO.Results;

public class FTELogic
{
	public FTELogic()
	{
	}

	public static bool ShowPackFTE
	{
		get 
		{
			// Do not show FTE if the player is to a higher level than the pack opening tutorial.
			// This can occur if the player misses the tutorials due to an exception.
			if (UserLogic.TeamLevel < 6)
			{
				// The tutorial shows only while packOpeningFTE equals exactly 2.
				return StoryProgressHelper.MatchesStoryProgressValue(StoryProgressKeys.packOpeningFTE, 2);
			}

			return false;
		}
	}
}
