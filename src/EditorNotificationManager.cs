/*
 * Gives the notification manager a do-nothing implementation. The remote registration result is
 * the type's default value, and every registration, scheduling, cancelling and clearing call
 * returns at once with no effect.
 */
using UnityEngine;
using Prime31;

public class EditorNotificationManager : NotificationManager {
    public override RemoteRegistrationResult remoteRegistrationResult {
        get {
            return default(RemoteRegistrationResult);
        }
    }

    public override void RegisterForRemoteNotifications() {}

    public override void UnregisterForRemoteNotifications() {}

    public override void ScheduleLocalNotification(LocalNotification localNotification) {}

    public override void CancelLocalNotification(int id) {}

    public override void CancelAllLocalNotifications() {}

    public override void ClearNotificationDisplay() {}

    public override void ClearLocalNotifications() {}

    public override void ClearRemoteNotifications() {}
}
