/*
 * Holds an info button together with the opponent team data it belongs to.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class TeamInfoButton : MonoBehaviour
{
	[Header("Buttons")]
	public UIButton infoButton;
	[Header("Team Info")]
	public OpponentResult teamInfo;
}
