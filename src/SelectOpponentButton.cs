/*
 * Button that carries the opponent it stands for. SelectOpponentEntry assigns that opponent.
 */
using UnityEngine;

public class SelectOpponentButton : MonoBehaviour
{
    public UIButton button;
    public OpponentLogic.OpponentTeam opponentTeam;
}
