/*
 * Runs the startup handshake with the server. It reads the stored user and device ids, opens a
 * session, fetches initial data, and then passes the user id to analytics, crash-reporting and ad
 * services before starting the app scheduler. Each failing step stops the run and records a Result
 * naming the stage that failed; Ok is set only after every step has passed. Callers read result
 * once the command finishes, and isFirstTime must be set beforehand for the registration event to
 * be logged.
 */
using System.Collections;
using UnityEngine;

public class ServerHandShakeCommand : TypedBaseCommand<ServerHandShakeCommand>
{
    public enum Result
    {
        NoSessionUnknownAuth,
        NoSessionOther,
        NoInitialData,
        Ok
    }

    public bool isFirstTime;

    public ServerHandShakeCommand.Result result
    {
        get;
        private set;
    }

    protected override IEnumerator RunInternal()
    {
        string userId = PlayerPrefs.GetString("user.id", string.Empty);
        // When no device id is stored, the system's unique device identifier is used instead.
        string deviceId = PlayerPrefs.GetString("user.did", SystemInfo.deviceUniqueIdentifier);
        // A missing user id stops the run before any request is made. The result then keeps its
        // default value, NoSessionUnknownAuth, the first member of the enum.
        if (string.IsNullOrEmpty(userId))
        {
            Debug.LogError("NO USER ID STORED");
            yield break;
        }
        GetSessionCommand getSessionCommand = GetSessionCommand.Create(this, userId, deviceId);
        yield return base.StartCoroutine(getSessionCommand.RunAndWait());
        getSessionCommand.Destroy();
        // An unknown-auth failure is reported separately from every other session failure.
        if (getSessionCommand.result == GetSessionCommand.Result.FailedUnknownAuth)
        {
            this.result = ServerHandShakeCommand.Result.NoSessionUnknownAuth;
            yield break;
        }
        if (getSessionCommand.result != GetSessionCommand.Result.Ok)
        {
            this.result = ServerHandShakeCommand.Result.NoSessionOther;
            yield break;
        }
        if (!Application.isEditor)
        {
            // Outside the editor, the device token command runs with no parent and is not awaited,
            // so it runs alongside the rest of the handshake.
            DeviceTokenCommand deviceTokenCommand = TypedBaseCommand<DeviceTokenCommand>.Create(null);
            deviceTokenCommand.Run();
        }
        InitialDataCommand initialData = TypedBaseCommand<InitialDataCommand>.Create(this);
        yield return base.StartCoroutine(initialData.RunAndWait());
        initialData.Destroy();
        if (initialData.result != InitialDataCommand.Result.Success)
        {
            this.result = ServerHandShakeCommand.Result.NoInitialData;
            yield break;
        }
        EventLogic.LogAppLaunchHandshake();
        // The same user id string is handed to the analytics session, the crash reporters and the
        // ad manager.
        string activeUserId = ApplicationSession.Instance.activeUser.userId.ToString();
        KontagentManager.instance.CreateSession(activeUserId, null);
        if (this.isFirstTime)
        {
            EventLogic.LogAppLaunchRegister();
        }
        CrittercismIOS.SetUsername(activeUserId);
        CrittercismAndroid.SetUsername(activeUserId);
        Crashlytics.SetUserName(activeUserId);
        TorrifenSupersonicManager.instance.NotifyLogin(activeUserId);
        if (ApplicationLogic.isInstallTrackingActive)
        {
            ApplicationLogic.EndInstallTracking();
        }
        ApplicationCommand.Instance.StartScheduler();
        NotificationLogic.UpdatePitcherRegenerationNotification();
        this.result = ServerHandShakeCommand.Result.Ok;
    }
}
