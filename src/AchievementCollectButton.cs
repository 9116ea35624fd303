/*
 * Holds a button and the achievement it collects, set by AchievementEntry.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class AchievementCollectButton : MonoBehaviour
{
    public UIButton button;
    public AchievementResult achievement;
}
