/*
 * Actions added under a track name are kept sorted by time within their track. Play sets the
 * timeline time and starts each track's latest action at or before that time. Update then advances
 * the time by the frame delta and either starts a newly reached action or lets the current one
 * update. Call Add and SetTrackStart before Play, then call Update once per frame.
 */
using System.Collections.Generic;

// Represents and plays back a sequence of timed actions. Actions to be played are
// organized into "tracks", each of which has a local time offset. This allows
// a track to be moved forward or backward in time.
public class Timeline
{
    [System.Flags]
    public enum Flags
    {
        None = 0,
        IgnorePastActions = (1 << 0),
    }
    
    public enum PlayMode
    {
        Play,       // For the initial time playback
        Update,     // For subsequent time playback
    }
    
    public delegate void PlayDelegate(float startTime, PlayMode playMode);
    public delegate void UpdateDelegate();
    
    // An action that is to be playing at a specific time.
    class Action
    {
        public float time;
        public PlayDelegate play;
        public UpdateDelegate update;

        public Action(float time, PlayDelegate play, UpdateDelegate update = null)
        {
            this.time = time;
            this.play = play;
            this.update = update;
        }

        public static int CompareByTime(Action a, Action b)
        {
            return a.time.CompareTo(b.time);
        }
        
        public void Play(float trackTime, PlayMode playMode)
        {
            // Passes the time elapsed since the action's start. For example, track time 2.5 and
            // action time 2 give 0.5.
            play(trackTime - time, playMode);
        }
        
        public void Update()
        {
            // The update callback is optional.
            if (update != null) {
                update();
            }
        }
    }

    // An action track that may be offset in time from the timeline.
    class Track
    {
        public string name;
        public List<Action> actions = new List<Action>();
        /// <summary>
        /// The track's start offset on the timeline.
        /// </summary>
        public float time;
        public int updateOrder;
        /// <summary>
        /// -1 means no action has been reached yet.
        /// </summary>
        private int currentActionIndex = -1;

        public Track(string name)
        {
            this.name = name;
        }

        public static int CompareByUpdateOrder(Track a, Track b)
        {
            return a.updateOrder.CompareTo(b.updateOrder);
        }
        
        public void Add(Action a)
        {
            actions.Add(a);
            // Re-sorting after every add keeps FindActiveIndex valid. List.Sort is not stable, so
            // actions with equal times may swap order.
            actions.Sort(Action.CompareByTime);
        }
        
        public void Play(float timelineTime = 0f, Flags flags = Flags.None)
        {
            // For example, timeline time 3 with an offset of 1 gives track time 2.
            var trackTime = timelineTime - time;
            currentActionIndex = FindActiveIndex(trackTime);

            // Before the first action's time, nothing plays.
            if (currentActionIndex >= 0) {
                actions[currentActionIndex].Play(trackTime, PlayMode.Play);
            }
        }
        
        public void Update(float timelineTime)
        {
            var trackTime = timelineTime - time;
            // The search starts past the current action, so the index only moves forward. If
            // several actions are passed in one frame, only the last one plays: with actions at 1,
            // 2 and 3, current index 0 and track time 3.2, only index 2 plays and index 1 is
            // skipped.
            var newIndex = FindActiveIndex(trackTime, currentActionIndex + 1);

            if (newIndex != currentActionIndex) {
                currentActionIndex = newIndex;
                actions[newIndex].Play(trackTime, PlayMode.Update);
            } else if (currentActionIndex >= 0) {
                actions[currentActionIndex].Update();
            }
        }
        
        int FindActiveIndex(float trackTime, int start = 0)
        {
            int n = actions.Count;
            int i = start;

            for (; i < n; ++i) {
                if (actions[i].time > trackTime) {
                    break;
                }
            }

            // Returns the last index whose time is at or below trackTime, or start - 1 when none
            // is. For example, start 0 with a later first action gives -1.
            return i - 1;
        }
    }
    
    Dictionary<string, Track> trackDictionary = new Dictionary<string, Track>();
    List<Track> trackList = new List<Track>();
    /// <summary>
    /// Unity time of the last frame that advanced the timeline.
    /// </summary>
    float lastUpdateTime;
    bool isPlaying;
    
    public float time { get; private set; }
    
    public void Add(string name, float time, PlayDelegate play, UpdateDelegate update = null)
    {
        var action = new Action(time, play, update);
        var track = FindOrCreateTrack(name);
        track.Add(action);
    }

    public void Play(float time = 0f, Flags flags = Flags.None)
    {
        isPlaying = true;
        this.time = time;
        // Recording the current frame time makes an Update in the same frame do nothing.
        lastUpdateTime = UnityEngine.Time.time;

        foreach (var track in trackList) {
            track.Play(time, flags);
        }
    }
    
    public void Update()
    {
        // Advances at most once per frame, however often Update is called.
        if (isPlaying && UnityEngine.Time.time > lastUpdateTime) {
            lastUpdateTime = UnityEngine.Time.time;
            time += UnityEngine.Time.deltaTime;
            
            foreach (var track in trackDictionary.Values) {
                track.Update(time);
            }
        }
    }
    
    public float GetTrackStart(string name)
    {
        var track = FindTrack(name);
        // Unknown track names report 0.
        return (track != null) ? track.time : 0f;
    }

    public void SetTrackStart(string name, float time)
    {
        // Creates the track if needed, so an offset can be set before its actions are added.
        FindOrCreateTrack(name).time = time;
    }
    
    public void ResetTrackStartTimes()
    {
        foreach (var track in trackDictionary.Values) {
            track.time = 0f;
        }
    }

    Track FindTrack(string name)
    {
        Track track = null;
        trackDictionary.TryGetValue(name, out track);
        return track;
    }
    
    Track FindOrCreateTrack(string name)
    {
        Track track = null;

        if (!trackDictionary.TryGetValue(name, out track)) {
            track = new Track(name);
            trackDictionary.Add(name, track);
            // New tracks go to the front, so Play visits the most recently created track first.
            trackList.Insert(0, track);
        }
        
        return track;
    }
}
