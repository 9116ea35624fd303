/*
 * Tags a collect-goal button with whether it collects a clubhouse goal or a team goal.
 */
using UnityEngine;

public class ClubhouseCollectGoalButton : MonoBehaviour
{
    public enum GoalType
    {
        Clubhouse,
        Team
    }

    public GoalType goalType;
}
