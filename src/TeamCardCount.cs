/*
 * Shows one badge number: the user's total training cards plus the count of available skills.
 */
using UnityEngine;

public class TeamCardCount : MonoBehaviour
{
	[Header("Labels")]
	public UILabel count;

	public void Init()
	{
		var trainingCardCount = 0;

		trainingCardCount += UserLogic.TrainingCardTotalCount;
		trainingCardCount += SkillsLogic.SkillsAvailableCount;

		count.text = trainingCardCount.ToString();
	}
}
