/*
 * Parses space-separated debug console commands and applies them to scene objects, the frame rate,
 * the time scale and the swing-timing settings on SwingInput. Dispatch splits the text and raises
 * OnCommand. Its built-in subscriber, HandleCommand, picks a handler by the lower-cased first
 * word. Each handler checks its argument count and parse results. When a check fails, it logs a
 * usage or error message and returns without changing anything.
 */
using System;
using UnityEngine;

public static class CommandHook
{
    /// <summary>
    /// HandleCommand is subscribed from the start, so other subscribers added with += run alongside
    /// it on the same token array.
    /// </summary>
    public static event Action<string[]> OnCommand = HandleCommand;

    public static void Dispatch(string command)
    {
        // Splitting on single spaces means two spaces in a row yield an empty token between the
        // words. An empty command yields one empty token and matches no case.
        OnCommand(command.Split(' '));
    }

    static void HandleCommand(string[] tokens)
    {
        // Unknown first words fall through the switch and are silently ignored.
        switch (tokens[0].ToLower())
        {
            case "enable":
                SetActive(tokens, true);
                break;

            case "disable":
                SetActive(tokens, false);
                break;

            case "framerate":
                SetFramerate(tokens);
                break;

            case "timescale":
                SetTimescale(tokens);
                break;

            case "contactdistance":
                SetBattingContactDistance(tokens);
                break;

            case "contactthresholdtime":
                SetBattingContactTimingThresholds(tokens);
                break;
        }
    }

    static void SetActive(string[] tokens, bool isActive)
    {
        if (tokens.Length < 2)
        {
            Debug.Log(string.Format("usage: {0} GameObject.name GameObject.name ...", tokens[0]));
            return;
        }

        // Each remaining token is handled on its own. For example, "disable HUD Menu" deactivates
        // both objects. Names cannot contain spaces, since spaces separate tokens.
        for (int index = 1; index < tokens.Length; index++)
        {
            var name = tokens[index];
            GameObject target = FindGameObject(name);
            if (target == null)
            {
                Debug.LogWarning("Couldn't find gameobject with name: " + name);
            }
            else if (target.activeSelf == isActive)
            {
                Debug.LogWarning(string.Format("GameObject {0} is already {1}", name, isActive ? "active" : "inactive"));
            }
            else
            {
                Debug.Log(string.Format("Setting {0}.isActive = {1}", name, isActive));
                target.SetActive(isActive);
            }
        }
    }

    static void SetFramerate(string[] tokens)
    {
        if (tokens.Length < 2)
        {
            Debug.Log(string.Format("usage: {0} framesPerSecond", tokens[0]));
            return;
        }

        var framerate = 0;
        // For example, "framerate 30" sets targetFrameRate to 30, while "framerate fast" fails to
        // parse and leaves it unchanged.
        if (!int.TryParse(tokens[1], out framerate))
        {
            Debug.Log(string.Format("unable to parse framerate: " + tokens[1]));
            return;
        }
        
        Debug.Log("Setting target frame rate to " + framerate);
        Application.targetFrameRate = framerate;
    }

    static void SetTimescale(string[] tokens)
    {
        if (tokens.Length < 2)
        {
            Debug.Log(string.Format("usage: {0} timeScale", tokens[0]));
            return;
        }

        var timeScale = 1f;
        // float.TryParse uses the current culture, so the expected decimal separator depends on
        // the device locale. For example, "timescale 0.5" makes game time run at half speed.
        if (!float.TryParse(tokens[1], out timeScale))
        {
            Debug.Log(string.Format("unable to parse timeScale: " + tokens[1]));
            return;
        }

        Debug.Log("Setting timeScale to " + timeScale);
        Time.timeScale = timeScale;
    }

    static void SetBattingContactDistance(string[] tokens)
    {
        if (tokens.Length < 2)
        {
            Debug.Log(string.Format("usage: {0} [0.0, 1.0]", tokens[0]));
            return;
        }

        // The starting value never reaches SwingInput: TryParse overwrites it, and on failure the
        // method returns first.
        var contactDistance = 0.15f;
        if (!float.TryParse(tokens[1], out contactDistance))
        {
            Debug.Log(string.Format("unable to parse contactDistance: " + tokens[1]));
            return;
        }

        Debug.Log("Setting contactDistance to " + contactDistance);
        SwingInput.NormalContactMinDelta = contactDistance;
    }

    static void SetBattingContactTimingThresholds(string[] tokens)
    {
        if (tokens.Length < 3)
        {
            Debug.Log(string.Format("usage: {0} [0.0, 1.0] [0.0, 1.0]", tokens[0]));
            return;
        }

        // Both thresholds are parsed before either is written, so a bad second value leaves both
        // settings unchanged.
        var earlyTimingThreshold = SwingInput.EarlyTimingThreshold;
        if (!float.TryParse(tokens[1], out earlyTimingThreshold))
        {
            Debug.Log(string.Format("unable to parse earlyTimingThreshold: " + tokens[1]));
            return;
        }

        var lateTimingThreshold = SwingInput.LateTimingThreshold;
        if (!float.TryParse(tokens[2], out lateTimingThreshold))
        {
            Debug.Log(string.Format("unable to parse lateTimingThreshold: " + tokens[2]));
            return;
        }

        Debug.Log("Setting early threshold to " + earlyTimingThreshold + ", late to " + lateTimingThreshold);
        SwingInput.EarlyTimingThreshold = earlyTimingThreshold;
        SwingInput.LateTimingThreshold = lateTimingThreshold;
    }

    static GameObject FindGameObject(string name)
    {
        // FindObjectsOfTypeAll also returns inactive objects, which is what lets "enable" find a
        // deactivated object. The first object with a matching name wins.
        foreach (UnityEngine.Object go in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
        {
            if (go.name == name) {
                return (GameObject)go;
            }
        }

        return null;
    }
}
