/*
 * Tags a standings button with its action, which can only be TeamInfo.
 */
using UnityEngine;
using Baseball.DAO.League;

public class LeagueStandingsButton : MonoBehaviour
{
    public ButtonType buttonType;

    public enum ButtonType
    {
        TeamInfo
    }
}
