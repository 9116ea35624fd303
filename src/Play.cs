using System;

/// <summary>
/// Holds the swing type and timelines of a single at-bat.
/// The outcome of that at-bat may be observed using the messageCallback delegate.
/// </summary>
public class Play
{
    public BatterController.SwingType swingType;

    /// <summary>
    /// The field and scene play back on separate timelines. length is their shared duration.
    /// </summary>
    public Timeline fieldTimeline;
    public Timeline sceneTimeline;
    public float length;

    public Action<PlayOutcome> messageCallback;
}
