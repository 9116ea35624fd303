/*
 * Describes per-state avatar animation data loaded from a JSON resource: whether each state loops,
 * its length, named timed events with positions, and curves for root position and rotation. States
 * sit in a flat list, and FindEventInfo looks up events by name within one state.
 */
using System.Collections.Generic;

public class AvatarAnimationConfig
{
    public class EventInfo
    {
        public EventInfo() { }
        public EventInfo(string name, float time, UnityEngine.Vector3 position)
        {
            this.name = name;
            this.time = time;
            this.position = position;
        }

        public string name;
        public float time;
        public UnityEngine.Vector3 position;
    }

	public class StateInfo
	{
		public string name;
		public bool loop;
        public float length;
        public List<EventInfo> events = new List<EventInfo>();

		public Vector3Curve rootPosition = new Vector3Curve();
		public QuaternionCurve rootRotation = new QuaternionCurve();

        public EventInfo FindEventInfo(string name)
        {
            // Returns the first event with an equal name, or null when none matches.
            for (int i = 0; i < events.Count; i++)
            {
                if (events[i].name == name)
                {
                    return events[i];
                }
            }
            return null;
        }
    }
	
	public List<StateInfo> states = new List<StateInfo>();

	public static AvatarAnimationConfig LoadFromResource(string path)
	{
        return JsonHelper.LoadFromResource<AvatarAnimationConfig>(path);
	}
}
