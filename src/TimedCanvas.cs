/*
 * Menu canvas base that holds a timer prefab, where to place it, and a timer entry for subclasses.
 */
using UnityEngine;

public class TimedCanvas : MenuCanvas
{
	public GameObject timerPrefab;
	public GameObject timerLocator;
	protected TimerEntry timer;
}
