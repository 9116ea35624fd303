/*
 * Initializes the leaderboard menu canvas: it stores the deep link, index and button link, then
 * shows the notification object whenever the session's leaderboard collect flag is set.
 */
using UnityEngine;

public class LeaderboardCanvas : MenuCanvas
{
	public GameObject notification;

	public override void Init(int index, DeepLink deepLink = null, string assetUrl = "")
	{
		this.deepLink = deepLink;
		Index = index;
		canvasButton.menuCanvas = this;
		bool shouldNotificationBeVisible = ApplicationSession.Instance.leaderboardCollectAvailable;
		notification.SetActive(shouldNotificationBeVisible);
	}
}
