/*
 * Debug-only log console controller: it captures Unity log messages into a bounded queue and
 * toggles the LogPanelGui window on a key press or gesture. Both switches, capture and
 * open-on-error, are read from PlayerPrefs in Start and saved whenever they change, so they
 * survive restarts. LogPanelGui reads the queue and flips the switches through the public
 * properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LogPanel : MonoBehaviour
{
    /// <summary>
    /// Upper bound on queued messages; the oldest are dropped first.
    /// </summary>
    public int maxMessageCount = 100;
    private const string kPrefIsCaptureEnabled = "LogPanel.isCaptureEnabled";
    private const string kPrefShouldOpenOnError = "LogPanel.shouldOpenOnError";
    private LogPanelGui logPanelGui;
    private bool _isCaptureEnabled;
    private bool _shouldOpenOnError;
    private Queue<LogMessage> messageQueue = new Queue<LogMessage>();

    /// <summary>
    /// Evicts from the front until there is room. With the default of 100 and a full queue, one
    /// message is removed and the count is back at 100 after the enqueue. Error and Exception
    /// entries also show the panel when open-on-error is set.
    /// </summary>
    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        while (this.messageQueue.Count >= this.maxMessageCount)
        {
            this.messageQueue.Dequeue();
        }
        this.messageQueue.Enqueue(new LogMessage(type, logString, stackTrace));
        if (this.shouldOpenOnError && ((type == LogType.Error) || (type == LogType.Exception)))
        {
            this.logPanelGui.enabled = true;
        }
    }

    public void ForceToggle()
    {
        this.Toggle();
    }

    /// <summary>
    /// Counts touches that ended or were canceled this frame, so lifting five fingers at once
    /// toggles the panel.
    /// </summary>
    private int GetFingerCount()
    {
        int num = 0;
        foreach (Touch touch in Input.touches)
        {
            if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Toggle triggers: the backquote key, a first touch beginning while the device lies face down,
    /// or the five-finger release counted above.
    /// </summary>
    private bool ShouldToggle()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            return true;
        }
        if (((Input.deviceOrientation == DeviceOrientation.FaceDown) && (Input.touchCount > 0)) && (Input.touches[0].phase == TouchPhase.Began))
        {
            return true;
        }
        if (this.GetFingerCount() >= 5)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Acts only on a change, so the handler is subscribed at most once and the preference is never
    /// rewritten needlessly.
    /// </summary>
    private void SetIsCaptureEnabled(bool enabled)
    {
        if (enabled != this._isCaptureEnabled)
        {
            this._isCaptureEnabled = enabled;
            PlayerPrefsHelper.SetBool("LogPanel.isCaptureEnabled", enabled);
            PlayerPrefs.Save();
            if (enabled)
            {
                ApplicationLogHelper.logMessageReceived += new Application.LogCallback(this.HandleLog);
            }
            else
            {
                ApplicationLogHelper.logMessageReceived -= new Application.LogCallback(this.HandleLog);
            }
        }
    }

    private void SetShouldOpenOnError(bool enabled)
    {
        if (enabled != this._shouldOpenOnError)
        {
            this._shouldOpenOnError = enabled;
            PlayerPrefsHelper.SetBool("LogPanel.shouldOpenOnError", enabled);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Release builds remove the whole object. Debug builds restore the saved switches, which
    /// subscribes to the log stream if capture was on.
    /// </summary>
    private void Start()
    {
        if (!DebugUtils.isDebugVersion)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
        else
        {
            this.SetIsCaptureEnabled(PlayerPrefsHelper.GetBool("LogPanel.isCaptureEnabled", false));
            this.SetShouldOpenOnError(PlayerPrefsHelper.GetBool("LogPanel.shouldOpenOnError", false));
            this.logPanelGui = base.GetComponent<LogPanelGui>();
        }
    }

    private void Toggle()
    {
        this.logPanelGui.enabled = !this.logPanelGui.enabled;
    }

    private void Update()
    {
        if (this.ShouldToggle())
        {
            this.Toggle();
        }
    }

    public bool isCaptureEnabled
    {
        get
        {
            return this._isCaptureEnabled;
        }
        set
        {
            this.SetIsCaptureEnabled(value);
        }
    }

    /// <summary>
    /// Returns the live queue, oldest message first.
    /// </summary>
    public IEnumerable<LogMessage> messages
    {
        get
        {
            return this.messageQueue;
        }
    }

    public bool shouldOpenOnError
    {
        get
        {
            return this._shouldOpenOnError;
        }
        set
        {
            this.SetShouldOpenOnError(value);
        }
    }

    /// <summary>
    /// One captured entry, holding the values passed to HandleLog.
    /// </summary>
    public class LogMessage
    {
        public string message;
        public LogType logType;
        public string stackTrace;

        public LogMessage(LogType logType, string message, string stackTrace)
        {
            this.logType = logType;
            this.message = message;
            this.stackTrace = stackTrace;
        }
    }
}
