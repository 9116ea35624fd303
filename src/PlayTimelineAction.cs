/*
 * Starts a nested timeline from a parent timeline, optionally moving some of its tracks' start
 * times first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayTimelineAction
{
	public float playTime = 0f;
	public Dictionary<string, float> trackOffsets = new Dictionary<string, float>();

	public PlayTimelineAction( Timeline timeline )
	{
		this.timeline = timeline;
	}

	public Timeline timeline { get; private set; }

	public void Play( float time, Timeline.PlayMode playMode )
	{
		// Start times are reset first, so offsets from an earlier play don't carry over; only this
		// action's offsets apply.
		timeline.ResetTrackStartTimes();

		foreach( var kv in trackOffsets )
		{
			timeline.SetTrackStart( kv.Key, kv.Value );
		}

		// Adding `time` keeps the nested timeline in step when the parent starts this action late.
		timeline.Play( playTime + time, Timeline.Flags.None );
	}

	public void Update()
	{
		timeline.Update();
	}

	public void SetTracks( float time, params string[] tracks )
	{

		// Dictionary.Add throws if a track name is already present, so each track can be given
		// only once.
		foreach( var v in tracks )
		{
			trackOffsets.Add( v, time );
		}
	}
}
