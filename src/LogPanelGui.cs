/*
 * Draws the debug log window for the LogPanel on the same object. It offers command entry, a
 * minimum-level filter, switches for capture, stack traces and open-on-error, and a scrolling list
 * of captured messages. In the editor, commands come from a text field; elsewhere they come from
 * the on-screen keyboard, whose result is picked up in Update. Both paths send the command to
 * CommandHook.Dispatch.
 */
using System;
using UnityEngine;

public class LogPanelGui : MonoBehaviour
{
    private GUIStyle boxStyle;
    private string guiCommand = string.Empty;
    private bool guiEnableStackTrace = false;
    private int guiLogLevel = 0;
    private Vector2 guiScrollPosition = Vector2.zero;
    /// <summary>
    /// Sized from the screen at creation: centred horizontally, 80% wide and 60% tall, starting 20%
    /// down.
    /// </summary>
    private Rect guiWindowRect = new Rect((float) (Screen.width * 0.1f), (float) (Screen.height * 0.2f), (float) (Screen.width * 0.8f), (float) (Screen.height * 0.6f));
    private TouchScreenKeyboard keyboard;
    private LogPanel logPanel;
    /// <summary>
    /// Toolbar labels and log types share indices, and the level filter compares those indices.
    /// </summary>
    private string[] logLevelNames = new string[] { "Info", "Warning", "Error", "Exception" };
    private LogType[] logLevelIds = new LogType[] { LogType.Log, LogType.Warning, LogType.Error, LogType.Exception };

    private string GetLogMessageBody(int logLevel, LogPanel.LogMessage m)
    {
        if (this.guiEnableStackTrace)
        {
            return string.Format("{0}: {1}\n{2}", this.logLevelNames[logLevel], m.message, m.stackTrace);
        }
        return string.Format("{0}: {1}", this.logLevelNames[logLevel], m.message);
    }

    private void HandleCommand(string command)
    {
        CommandHook.Dispatch(command);
    }

    private void OnGUI()
    {
        this.guiWindowRect = GUI.Window(0, this.guiWindowRect, new GUI.WindowFunction(this.OnWindow), "Log");
    }

    /// <summary>
    /// Creates the box style once, on first draw, from the current skin's box style.
    /// </summary>
    private void OnWindow(int windowId)
    {
        if (this.boxStyle == null)
        {
            this.boxStyle = new GUIStyle(GUI.skin.box);
            this.boxStyle.wordWrap = true;
            this.boxStyle.alignment = TextAnchor.MiddleLeft;
        }
        if (Application.isEditor)
        {
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            this.guiCommand = GUILayout.TextField(this.guiCommand, new GUILayoutOption[0]);
            if (GUILayout.Button("Run", new GUILayoutOption[] { GUILayout.ExpandWidth(false) }))
            {
                this.HandleCommand(this.guiCommand);
                this.guiCommand = string.Empty;
            }
            GUILayout.EndHorizontal();
        }
        else if (GUILayout.Button("Run Command", new GUILayoutOption[] { GUILayout.Height(50f) }))
        {
            // Only opens the keyboard; its text is read in Update once the keyboard reports done.
            this.keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, "Enter command here");
        }
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        this.guiLogLevel = GUILayout.Toolbar(this.guiLogLevel, this.logLevelNames, new GUILayoutOption[] { GUILayout.Height(50f) });
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        // Writing the value back every frame is cheap, because the LogPanel setters act only on a
        // change.
        this.logPanel.isCaptureEnabled = GUILayout.Toggle(this.logPanel.isCaptureEnabled, "Capture?", new GUILayoutOption[0]);
        this.guiEnableStackTrace = GUILayout.Toggle(this.guiEnableStackTrace, "Show stack trace?", new GUILayoutOption[0]);
        // Open-on-error only matters while messages are being captured, so it is hidden otherwise.
        if (this.logPanel.isCaptureEnabled)
        {
            this.logPanel.shouldOpenOnError = GUILayout.Toggle(this.logPanel.shouldOpenOnError, "Open on error?", new GUILayoutOption[0]);
        }
        GUILayout.EndHorizontal();
        this.guiScrollPosition = GUILayout.BeginScrollView(this.guiScrollPosition, new GUILayoutOption[0]);
        foreach (LogPanel.LogMessage message in this.logPanel.messages)
        {
            // Shows messages whose level index is at or above the selected one: with Error
            // selected (2), Error and Exception entries appear. Types missing from logLevelIds get
            // -1 and are never shown.
            int num = Array.IndexOf<LogType>(this.logLevelIds, message.logType);
            if (num >= this.guiLogLevel)
            {
                GUILayout.Box(this.GetLogMessageBody(num, message), this.boxStyle, new GUILayoutOption[0]);
            }
        }
        GUILayout.EndScrollView();
        // Only the top 20 pixels drag the window; the large width just covers any window size.
        GUI.DragWindow(new Rect(0f, 0f, 10000f, 20f));
    }

    private void Start()
    {
        this.logPanel = base.GetComponent<LogPanel>();
    }

    /// <summary>
    /// Polls the touch keyboard. A canceled entry is dropped, and clearing the field lets a new
    /// keyboard open.
    /// </summary>
    private void Update()
    {
        if ((this.keyboard != null) && this.keyboard.done)
        {
            if (!this.keyboard.wasCanceled)
            {
                this.HandleCommand(this.keyboard.text);
            }
            this.keyboard = null;
        }
    }
}
