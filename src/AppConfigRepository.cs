/*
 * Keeps the single loaded AppConfigVars behind a static instance and exposes views of its
 * notifications and default colors. Init must run before instance is used, and Add must run before
 * any property is read, since appConfigVars starts null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppConfigRepository
{
    public static AppConfigRepository instance { get; private set; }

    AppConfigVars appConfigVars;

    public static void Init()
    {
        instance = new AppConfigRepository();
    }

    public void Add(AppConfigVars sourceData)
    {
        // Replaces any earlier config rather than merging with it.
        appConfigVars = sourceData;
    }

    public AppConfigVars AppConfigVars
    {
        get { return appConfigVars; }
    }

    /// <summary>
    /// This is an iterator, so a null notifications list only throws once enumeration starts, not
    /// when the property is read.
    /// </summary>
    public IEnumerable<AppConfigVars.Notification> AllLocalNotifications
    {
        get
        {
            foreach (var n in AppConfigVars.notifications)
            {
                yield return n;
            }
        }
    }

    public List<AppConfigVars.DefaultColor> DefaultColorsList
    {
        get
        {
            return appConfigVars.defaultColors;
        }
    }

    public string PickRandomColor
    {
        get
        {
            // Unity's integer Range excludes the maximum, so with 3 colors the index is 0, 1 or 2.
            // At least one color is required.
            int randomColorIndex = Random.Range(0, AppConfigVars.defaultColors.Count);
            return AppConfigVars.defaultColors[randomColorIndex].hexColor;
        }
    }
}
