/*
 * Tags a recent-games button with which of four actions it represents.
 */
using UnityEngine;

public class LeagueRecentGamesButton : MonoBehaviour
{
    public ButtonType buttonType;

    public enum ButtonType
    {
        Details,
        Rematch,
        TeamInfo,
        CloseTeamInfo
    }
}
