/*
 * Sets Unity's global time scale when the action fires; the setting stays until something changes
 * it.
 */
using UnityEngine;

public class TimeScaleAction
{
	public TimeScaleAction( float timeScale )
	{
		this.timeScale = timeScale;
	}

	public float timeScale { get; private set; }

	public void Play( float time, Timeline.PlayMode playMode )
	{
		Time.timeScale = timeScale;
	}
}
