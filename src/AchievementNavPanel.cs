/*
 * Empty MonoBehaviour: Start and Update have no body, so it adds no behavior.
 */
using UnityEngine;

public class AchievementNavPanel : MonoBehaviour
{
	void Start () {
	
	}
	
	void Update () {
	
	}
}
