/*
 * Shows one random tip from GameTipsConfig, chosen once when the object wakes.
 */
using UnityEngine;

public class GameTipsEntry : MonoBehaviour
{
	public UILabel message;
	
	void Awake()
	{
		message.text = GameTipsConfig.Instance.RandomTip;
	}
}
