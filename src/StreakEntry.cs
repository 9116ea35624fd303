using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class StreakEntry : MonoBehaviour
{
	[Header("Sprites")]
	public UISprite icon;
	[Header("Labels")]
	public UILabel timer;

	public void Init(PlayerResult player)
	{
		if (!player.IsStreakActive)
			return;

		StartCoroutine(CountDown(player));
	}
	
	/// <summary>
	/// Runs until the object is destroyed or disabled; the streak is read again every frame so
	/// colour, icon and time stay current.
	/// </summary>
	IEnumerator CountDown(PlayerResult player)
	{
		// We don't need to listen for time tickes for this, rather update every frame
		while (true)
		{
			var streak = player.PlayerStreak;
			icon.spriteName = streak.spriteName;
			icon.color = streak.streakColor;
			// The timer label may be unassigned; only the icon is then updated.
			if (timer != null)
			{
				timer.text = streak.timeLeft;
				timer.color = streak.streakColor;
			}
			yield return null;
		}
	}
}
