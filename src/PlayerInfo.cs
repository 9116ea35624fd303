/*
 * Attaches a PlayerResult to a GameObject for other components to read.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class PlayerInfo : MonoBehaviour
{
    public PlayerResult player;
}
