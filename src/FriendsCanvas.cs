/*
 * Friends menu canvas that records its index and deep link. It shows a notification when the
 * session reports that friend collection is available.
 */
using UnityEngine;



public class FriendsCanvas : MenuCanvas
{
    public GameObject notification;

    public override void Init(int index, DeepLink deepLink = null, string assetUrl = "")
    {
        this.deepLink = deepLink;
        Index = index;
        canvasButton.menuCanvas = this;

        var available = ApplicationSession.Instance.friendCollectAvailable;
        notification.SetActive(available);
    }
}
