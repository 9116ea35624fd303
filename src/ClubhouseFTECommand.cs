/*
 * Running this command does nothing, and NeedsToShowAnFTE reports true in every case.
 */
using UnityEngine;

public class ClubhouseFTECommand : TypedBaseCommand<ClubhouseFTECommand>
{
    private ClubhouseFTEPanel ftePanel;

    public static bool NeedsToShowAnFTE()
    {
        return true;
    }

    protected override void OnRun()
    {
    }
}
