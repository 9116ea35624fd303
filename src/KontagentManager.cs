/*
 * Manages one analytics session through KontagentBinding on iOS and Android and sends custom
 * events through it. Create makes a single component on a new GameObject under "Globals". A small
 * state machine tracks the session. CreateSession or CreateAnonymousSession tears down any current
 * session, creates and starts a new one, then sends application and device data. Pausing stops the
 * session, resuming starts it again, and quitting stops it. On other platforms the state still
 * changes but no binding call is made.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Prime31;
using Debug = UnityEngine.Debug;

public class KontagentManager : MonoBehaviour
{   
    // 9223372036854775568 was what Kontagent gave us as the anonymous ID to use
    // when creating a session without a user id o.O
    // https://sites.google.com/a/kontagent.com/developer-documentation/api-reference/mobile-api/example-api-calls/create-session
    // For some reason they lose the last 3 digits (all zeros?), so we hard-code
    // the id here.
    private const long anonymousUserId = 9223372036854775568;
    
    /// <summary>
    /// None means no session, Created means created or stopped, and Started means running. Only
    /// Started accepts CustomEvent.
    /// </summary>
    private enum SessionState
    {
        None,
        Created,
        Started
    }

    static public KontagentManager instance { get; private set; }

    SessionState sessionState;

    private bool isValidPlatform 
    { 
        get
        {
            return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
        }
    }

    private EnvironmentConfig.Kontagent GetConfig()
    {
        return EnvironmentConfig.instance.kontagent;
    }

    public static KontagentManager Create()
    {
        if (instance == null)
        {
            var go = new GameObject("KontagentManager");
            instance = go.AddComponent<KontagentManager>();
            // Needs a GameObject named Globals in the scene. Otherwise GameObject.Find returns
            // null and reading its transform throws.
            instance.transform.parent = GameObject.Find("Globals").transform;
        }

        return KontagentManager.instance;
    }

    public void CreateSession(string senderId, Dictionary<string, string> registrationData = null)
    {
        CreateSessionAux(senderId, registrationData);
    }

    /// <summary>
    /// Passes the fixed anonymous id, as a string, as the sender id.
    /// </summary>
    public void CreateAnonymousSession()
    {
        CreateSessionAux(anonymousUserId.ToString(), null);
    }

    public void DestroySession()
    {
        DestroySessionAux();
    }




    // Sophisticated users only
    public void CustomEvent(string eventName, string st1, string st2, string st3, int? v, int? level, Dictionary<string, string> data = null)
    {
        // Calls made outside a Started session are dropped with a warning, not queued.
        if (sessionState != SessionState.Started)
        {
            Debug.LogWarning("KontagentManager: Ignored CustomEvent call without active session.");
            return;
        }
        // Example: st1 "Credits", st2 null, v 5 and no data give {st1: Credits, v: 5}. Null or
        // empty fields are left out, level goes under "l", and data is sent as a single JSON
        // string.
        var opts = new Dictionary<string,string>();
        if (!string.IsNullOrEmpty(st1)) opts["st1"] = st1;
        if (!string.IsNullOrEmpty(st2)) opts["st2"] = st2;
        if (!string.IsNullOrEmpty(st3)) opts["st3"] = st3;
        if (v != null) opts["v"] = v.ToString();
        if (level != null) opts["l"] = level.ToString();
        if (data != null) opts["data"] = data.toJson();
        if (isValidPlatform)
        {
            KontagentBinding.customEvent(eventName, opts);
        }
    }

    private string Join(string name, string st1, string st2, string st3)
    {
        // Example: name Buy with st1 A and st2 B gives A/B/Buy. Only the deepest non-empty level
        // picks the pattern, so st1 A, empty st2 and st3 C give A//C/Buy.
        if (!string.IsNullOrEmpty(st3)) return string.Format("{0}/{1}/{2}/{3}", st1, st2, st3, name);
        if (!string.IsNullOrEmpty(st2)) return string.Format("{0}/{1}/{2}", st1, st2, name);
        if (!string.IsNullOrEmpty(st1)) return string.Format("{0}/{1}", st1, name);
        return name;
    }

    // v_maj - VersionMajor - deprecated from the EnvironmentConfig
    //
    // IAP - http://getsatisfaction.com/kontagent/topics/android_library_update_with_iap_breaks_gcm_check
    // IAP - http://getsatisfaction.com/kontagent/topics/ios-in-app-purchase

    private void CreateSessionAux(string userId, Dictionary<string, string> registrationData)
    {
        // A running session is stopped first, so two sessions never overlap.
        if (sessionState != SessionState.None) DestroySessionAux();
        var config = GetConfig();
        CreateSessionAux(userId);
        StartSession();
        // shouldSendAPA is also passed to createSession; the application-added event is sent here
        // only when that flag is off.
        if (!config.shouldSendAPA) SendApplicationAdded(registrationData);
        SendDeviceInformation();
    }

    private void CreateSessionAux(string senderId)
    {
        var config = GetConfig();
        if (isValidPlatform)        
        {
            KontagentBinding.createSession(config.apiKey, senderId, config.enableTestMode, config.shouldSendAPA, null);
        }
        // The state is set even off-platform, so the state machine behaves the same in the editor.
        sessionState = SessionState.Created;
    }

    private void DestroySessionAux()
    {
        if (sessionState == SessionState.Started) StopSession();
        sessionState = SessionState.None;
    }

    private void StartSession()
    {
        var config = GetConfig();
        if (isValidPlatform)
        {
            KontagentBinding.startSession(config.apiKey, config.enableTestMode);
        }
        sessionState = SessionState.Started;
    }

    private void StopSession()
    {
        if (isValidPlatform)
        {
            KontagentBinding.stopSession();
        }
        sessionState = SessionState.Created;
    }


    // Sophisticated users only
    private void SendApplicationAdded(Dictionary<string, string> data)
    {
        Dictionary<string, string> opt = null;
        if (data != null)
        {
            opt = new Dictionary<string, string>();
            opt["data"] = data.toJson();
        }
        if (isValidPlatform)
        {
            KontagentBinding.applicationAdded(opt);
        }
    }

    private void SendDeviceInformation()
    {
        var data = new Dictionary<string, string>();
        data["v_maj"] = TORRIFENUtilities.GetShortVersionString();
        if (isValidPlatform)
        {
            KontagentBinding.sendDeviceInformation(data);
        }
    }

    /// <summary>
    /// Pausing moves Started back to Created. Resuming restarts only a Created session, so a
    /// destroyed (None) session stays down.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (sessionState == SessionState.Started) StopSession();
        }
        else
        {
            if (sessionState == SessionState.Created) StartSession();            
        }
    }

    private void OnApplicationQuit()
    {
        if (sessionState == SessionState.Started) StopSession();
    }

    private string Dump(Dictionary<string, string> data)
    {
        if (data == null) return null;
        return data.toJson();
    }

    /// <summary>
    /// Because of Conditional, calls to Log are dropped unless DEBUG is defined.
    /// </summary>
    [Conditional("DEBUG")]
    private void Log(string s)
    {
        Debug.Log("KontagentManager: " + s);
    }
}
