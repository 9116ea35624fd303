/*
 * Builds, for each handedness, a queryable model of the animator. The model holds states with
 * root-motion curves and events, plus transitions loaded from two resource configs, plus a
 * locomotion blend tree built in code. The static Init must run first: it fills the shared hash
 * tables, then builds the left and right instances. Each instance loads the controller config
 * (trigger parameters, then transitions), then the avatar config (states), then builds locomotion
 * from the already loaded movement states. Callers pick an instance through Lookup and query
 * states, events and root poses; blend trees read their inputs from an IParameterProvider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarAnimation
{
	/// <summary>
	/// Keys of each state's event table; ConvertEvent parses config event names into these, and
	/// names that fail to parse are dropped.
	/// </summary>
	public enum Event
	{
		None,
		CatchBall,
		HitBall,
		MissBall,
		ThrowBall,
		TransferBall
	}

	public enum Handedness
	{
		Left,
		Right
	}

	/// <summary>
	/// Supplies animator parameter values to state queries; blend trees in this file read only
	/// GetFloat.
	/// </summary>
	public interface IParameterProvider
	{
		bool GetBool(Parameter p);

		float GetFloat(Parameter p);

		int GetInteger(Parameter p);
	}

	/// <summary>
	/// Each member's ToString is hashed with Animator.StringToHash, so names must match the
	/// animator's parameter names exactly; None is the value unknown names parse to.
	/// </summary>
	public enum Parameter
	{
		None = 0,
		BaseJogging = 1,
		BaseRunning = 2,
		BigHit_Active = 3,
		Casual_Catch = 4,
		Catch_Air_01 = 5,
		Catch_Air_02 = 6,
		Catch_Air_03 = 7,
		Catch_Air_04 = 8,
		Catch_And_Hold = 9,
		Catch_Miss_Air_01 = 10,
		Catch_Miss_Air_02 = 11,
		Catch_Miss_Air_03 = 12,
		Catch_Miss_Air_04 = 13,
		Catch_Miss_Air_05 = 14,
		Catch_Pitch = 15,
		Catcher_Quick_Catch_Throw_To_Second = 16,
		Catcher = 17,
		Direction = 18,
		Dive_To_Base = 19,
		End_Play_Action = 20,
		Extended_Idle = 21,
		Ground_Catch_01 = 22,
		Ground_Catch_02 = 23,
		Infielder = 24,
		Outfielder = 25,
		Pitch_01 = 26,
		Pitcher = 27,
		Run_To_Walk = 28,
		Running_Catch_01 = 29,
		Running_Catch_02 = 30,
		Running_Catch_03 = 31,
		Speed = 32,
		Stand_Catch_01 = 33,
		Stand_Catch_02 = 34,
		Stand_Catch_03 = 35,
		Stretch_Catch_01 = 36,
		Stretch_Catch_02 = 37,
		Stop_On_Base = 38,
		Swing_Cancel = 39,
		Swing_HomeRun_Hit = 40,
		Swing_Miss = 41,
		Swing_Release = 42,
		Swing_Standard_Hit = 43,
		Swing_WindUp_Hold = 44,
		Tag_Out_01 = 45,
		Tag_Out_02 = 46,
		Tag_Out_03 = 47
	}

	/// <summary>
	/// Config state names are parsed into these members, and GetHashFromState hashes "Base Layer."
	/// plus the member name, so spelling must match both config and animator; None marks a failed
	/// parse.
	/// </summary>
	public enum State
	{
		None,
		Baseman_Stretch_Catch_Right,
		Baseman_Stretch_Catch_Right_Fistpump,
		Baseman_Tag_Out,
		Baseman_Tag_Out_Low,
		BaseMan_Tag_Out_Foot_On_Base,
		Batter_Pre_Swing_Routine,
		Batter_Idle,
		Batter_Idle_02,
		Batter_Wind_Up,
		Batter_Wind_Up_Idle,
		Batter_Swing,
		Batter_HomeRun_Hit,
		Batter_Standard_Hit,
		Batter_Jog_01,
		Batter_Run_01,
		Batter_SlideToBase,
		Batter_Hard_Stop,
		Batter_Idle_OnBase,
		Batter_Power_Wind_Up,
		Batter_Power_Wind_Up_Idle,
		Batter_Power_Swing_And_Hit,
		Batter_Power_Miss,
		Catch_And_Hold,
		Catch_Overhand_Light,
		Catch_Overh_Heavy,
		Catch_Underhand,
		Catcher_Throw_To_Pitcher,
		Catcher_Quick_Catch_Throw_To_Second,
		Catcher_Catch,
		Catcher_Idle,
		Disappointed,
		Fist_Pump,
		Happy_Clap,
		Idle_Ground_Catch_Throw,
		Idle_Jump_Catch,
		Idle_Jump_Catch_Throw,
		Infielder_Idle,
		Infielder_Jump_Miss,
		Locomotion,
		Miss_Pop_Fly_1,
		Miss_Pop_Fly_3,
		Movement_Jog,
		Movement_Run,
		Movement_Shuffle_Left,
		Movement_Shuffle_Right,
		Movement_Walk,
		Outfielder_Idle,
		Pitcher_Catch_Catcher_Throw,
		Pitcher_Idle_Extended,
		Pitcher_Idle,
		Pitcher_Wind_Up_Pitch,
		Pop_Fly_Catch_Throw,
		Run_Catch_High_Back,
		Run_Catch_High_Left,
		Run_Dive_Catch_Throw,
		Run_Dive_Miss,
		Run_Ground_Catch,
		Run_Miss_High_Back,
		Run_Miss_High_Left,
		Run_To_Walk,
		Step_Back_Catch_Throw,
		Walk,
		Walk_To_Stop
	}

	/// <summary>
	/// Every parameter reads as false or 0; for the locomotion tree that selects the threshold-0
	/// children, walk along the speed axis and straight ahead along direction.
	/// </summary>
	public class NullParameterProvider : IParameterProvider
	{
		public bool GetBool(Parameter p)
		{
			return false;
		}

		public float GetFloat(Parameter p)
		{
			return 0f;
		}

		public int GetInteger(Parameter p)
		{
			return 0;
		}
	}

	public class SimpleParameterProvider : IParameterProvider
	{
		/// <summary>
		/// Values are stored boxed, and a key holds whichever type was set last.
		/// </summary>
		private Dictionary<Parameter, object> data = new Dictionary<Parameter, object>();

		public bool GetBool(Parameter p)
		{
			return Get<bool>(p);
		}

		public void SetBool(Parameter p, bool value)
		{
			Set(p, value);
		}

		public float GetFloat(Parameter p)
		{
			return Get<float>(p);
		}

		public void SetFloat(Parameter p, float value)
		{
			Set(p, value);
		}

		public int GetInteger(Parameter p)
		{
			return Get<int>(p);
		}

		public void SetInteger(Parameter p, int value)
		{
			Set(p, value);
		}

		/// <summary>
		/// Returns the default when the key is missing or the stored type differs exactly, e.g.
		/// SetInteger(Speed, 1) followed by GetFloat(Speed) yields 0f, not 1f.
		/// </summary>
		private T Get<T>(Parameter p)
		{
			object value = null;
			if (data.TryGetValue(p, out value) && value.GetType() == typeof(T))
			{
				return (T)value;
			}
			return default(T);
		}

		private void Set<T>(Parameter p, T value)
		{
			data[p] = value;
		}
	}

	/// <summary>
	/// Base for anything that yields root motion over time; the length and velocity properties are
	/// the parameter-free forms of GetLength and GetVelocity.
	/// </summary>
	public abstract class StateInfo
	{
		public State state;

		public bool loop;

		public abstract float length { get; }

		public abstract Vector3 velocity { get; }

		public abstract float GetLength(IParameterProvider p);

		public abstract Vector3 GetVelocity(IParameterProvider p);

		public abstract EventInfo FindEventInfo(Event e);

		/// <summary>
		/// Samples the underlying motion without looping; GetRootPose wraps it to handle time past
		/// the end of a loop.
		/// </summary>
		protected abstract Pose GetRawRootPose(IParameterProvider p, float time);

		/// <summary>
		/// A missing event gives 0, which cannot be told apart from an event at time 0.
		/// </summary>
		public float GetEventTime(Event e)
		{
			EventInfo eventInfo = FindEventInfo(e);
			return (eventInfo != null) ? eventInfo.time : 0f;
		}

		public Vector3 GetEventPosition(Event e)
		{
			EventInfo eventInfo = FindEventInfo(e);
			return (eventInfo == null) ? Vector3.zero : eventInfo.position;
		}

		public Pose GetRootPose(float time)
		{
			return GetRootPose(nullParameterProvider, time);
		}

		/// <summary>
		/// Non-looping states and negative times sample the raw motion directly, so time past the
		/// end is left to the curve itself.
		/// </summary>
		public Pose GetRootPose(IParameterProvider p, float time)
		{
			if (!loop || time < 0f)
			{
				return GetRawRootPose(p, time);
			}
			float length = GetLength(p);
			// Inside the first cycle there is nothing to accumulate; a length of 0 or less also
			// returns here, because the loop below would otherwise never end.
			if (time <= length || length <= 0f)
			{
				return GetRawRootPose(p, time);
			}
			// Composes one full-cycle pose per elapsed cycle, then the remainder: with length 2
			// and time 5, the loop applies the end pose twice (5 to 3 to 1), then applies the raw
			// pose at 1.
			Pose rawRootPose = GetRawRootPose(p, length);
			Pose pose = Pose.identity;
			while (time > length)
			{
				pose.Apply(rawRootPose);
				time -= length;
			}
			Pose rawRootPose2 = GetRawRootPose(p, time);
			pose.Apply(rawRootPose2);
			return pose;
		}

		public Pose GetRootPose(float startTime, float targetTime)
		{
			return GetRootPose(nullParameterProvider, startTime, targetTime);
		}

		/// <summary>
		/// Gives the pose at targetTime relative to the pose at startTime by applying the inverse
		/// of the start pose; a startTime of 0 or less skips the inverse and measures from the
		/// motion's origin.
		/// </summary>
		public Pose GetRootPose(IParameterProvider p, float startTime, float targetTime)
		{
			Pose rootPose = GetRootPose(p, targetTime);
			if (startTime > 0f)
			{
				rootPose.Apply(Pose.Inverse(GetRootPose(p, startTime)));
			}
			return rootPose;
		}
	}

	/// <summary>
	/// State backed by config curves; length and velocity are fixed values that ignore the
	/// parameter provider.
	/// </summary>
	public class AnimationStateInfo : StateInfo
	{
		public Vector3Curve rootPosition;
		public QuaternionCurve rootRotation;
		public Dictionary<Event, EventInfo> events;

		public float _length;
		public Vector3 _velocity;

		public override float length
		{
			get
			{
				return _length;
			}
		}

		public override Vector3 velocity
		{
			get
			{
				return _velocity;
			}
		}

		public override float GetLength(IParameterProvider p)
		{
			return _length;
		}

		public override Vector3 GetVelocity(IParameterProvider p)
		{
			return _velocity;
		}

		/// <summary>
		/// Returns null for an absent event; events is set by ConvertState, so instances built
		/// elsewhere must fill it before this is called.
		/// </summary>
		public override EventInfo FindEventInfo(Event e)
		{
			EventInfo value = null;
			events.TryGetValue(e, out value);
			return value;
		}

		protected override Pose GetRawRootPose(IParameterProvider p, float time)
		{
			// Looping is handled by the base GetRootPose, so time may be anywhere on the curve
			// here.
			return new Pose(rootPosition.Evaluate(time), rootRotation.Evaluate(time));
		}
	}

	/// <summary>
	/// One blend-tree child: threshold is its position on the parameter axis, and timeScale speeds
	/// it up, so its length is divided by it while its velocity and sampling time are multiplied by
	/// it.
	/// </summary>
	private class ChildMotion
	{
		public StateInfo motion;

		public float threshold;

		public float timeScale;
	}

	/// <summary>
	/// Blends children by the float value of one parameter; it reports no events, so GetEventTime
	/// on a blend tree is always 0.
	/// </summary>
	private class BlendTreeStateInfo : StateInfo
	{
		private delegate T ValueDelegate<T>(ChildMotion m);

		private delegate T LerpDelegate<T>(T a, T b, float t);

		private Parameter parameter;

		private List<ChildMotion> children = new List<ChildMotion>();

		/// <summary>
		/// Both properties read the blend parameter through the null provider, that is, as 0.
		/// </summary>
		public override float length
		{
			get
			{
				return GetLength(nullParameterProvider);
			}
		}

		public override Vector3 velocity
		{
			get
			{
				return GetVelocity(nullParameterProvider);
			}
		}

		public BlendTreeStateInfo(Parameter parameter)
		{
			this.parameter = parameter;
		}

		/// <summary>
		/// Interpolate scans adjacent pairs without sorting, so children must be added in ascending
		/// threshold order.
		/// </summary>
		public void AddChild(float threshold, StateInfo motion, float timeScale = 1f)
		{
			ChildMotion item = new ChildMotion
			{
				motion = motion,
				threshold = threshold,
				timeScale = timeScale
			};
			children.Add(item);
		}

		public override EventInfo FindEventInfo(Event e)
		{
			return null;
		}

		/// <summary>
		/// Example: Speed 0.25 lies between the walk tree (0) and the jog tree (0.5), so t is 0.5
		/// and the two lengths are averaged.
		/// </summary>
		public override float GetLength(IParameterProvider p)
		{
			return Interpolate(p.GetFloat(parameter), (ChildMotion m) => GetLength(p, m), Mathf.Lerp);
		}

		public override Vector3 GetVelocity(IParameterProvider p)
		{
			return Interpolate(p.GetFloat(parameter), (ChildMotion m) => m.motion.GetVelocity(p) * m.timeScale, Vector3.Lerp);
		}

		private float GetLength(IParameterProvider p, ChildMotion m)
		{
			// A smaller timeScale lengthens the child: shuffle-left at 0.25 plays four times as
			// long as its clip.
			return m.motion.GetLength(p) / m.timeScale;
		}

		protected override Pose GetRawRootPose(IParameterProvider p, float time)
		{
			// Each child samples its own GetRootPose at scaled time, so looping children wrap
			// within their own length before the poses are blended.
			return Interpolate(p.GetFloat(parameter), (ChildMotion m) => m.motion.GetRootPose(p, time * m.timeScale), Pose.Lerp);
		}

		/// <summary>
		/// Below the first threshold this clamps to the first child, and at or above the last it
		/// clamps to the last. Between two thresholds it lerps: thresholds -1, 0 and 1 with t 0.5
		/// select the pair (0, 1) at weight 0.5. With no children it returns default(T).
		/// </summary>
		private T Interpolate<T>(float t, ValueDelegate<T> valueDelegate, LerpDelegate<T> lerpDelegate)
		{
			int count = children.Count;
			if (count == 0)
			{
				return default(T);
			}
			if (t < children[0].threshold)
			{
				return valueDelegate(children[0]);
			}
			for (int i = 1; i < count; i++)
			{
				if (children[i - 1].threshold <= t && t < children[i].threshold)
				{
					T a = valueDelegate(children[i - 1]);
					T b = valueDelegate(children[i]);
					float t2 = Mathf.InverseLerp(children[i - 1].threshold, children[i].threshold, t);
					return lerpDelegate(a, b, t2);
				}
			}
			return valueDelegate(children[count - 1]);
		}
	}

	/// <summary>
	/// Transition converted from controller config; exitTime stays null unless an ExitTime
	/// condition exists, and If conditions are split into trigger or flag lists.
	/// </summary>
	public class TransitionInfo
	{
		public State current;

		public State next;

		public float transitionDuration;

		public float transitionOffset;

		public float? exitTime;

		public List<Parameter> triggerParameters;

		public List<Parameter> flagParameters;

		public List<AnimatorControllerConfig.ConditionInfo> conditions;
	}

	public class EventInfo
	{
		public Event id;

		public float time;

		public Vector3 position;
	}

	/// <summary>
	/// Dictionary key; default struct equality compares both fields, so there is at most one
	/// transition per source and destination pair.
	/// </summary>
	private struct TransitionKey
	{
		public State source;

		public State dest;
	}

	private const string kStateNamePrefix = "Base Layer.";

	/// <summary>
	/// Set by Init; Lookup returns null until then.
	/// </summary>
	private static AvatarAnimation left;

	private static AvatarAnimation right;

	private static readonly NullParameterProvider nullParameterProvider = new NullParameterProvider();

	/// <summary>
	/// Shared fallback that FindTransitionInfoBySource copies, so callers never receive this
	/// instance itself.
	/// </summary>
	private static readonly List<TransitionInfo> emptyTransitionList = new List<TransitionInfo>();

	private static Dictionary<int, State> hashStateDictionary = new Dictionary<int, State>();

	/// <summary>
	/// Filled with Add, so a second Init or InitHashesOnly throws on duplicate keys, unlike the
	/// state table, which uses the indexer.
	/// </summary>
	private static Dictionary<Parameter, int> parameterHashDictionary = new Dictionary<Parameter, int>();

	/// <summary>
	/// Filled before transitions are converted, because ConvertTransition uses it to classify If
	/// conditions.
	/// </summary>
	public HashSet<Parameter> triggerParameters = new HashSet<Parameter>();

	private Dictionary<State, StateInfo> states = new Dictionary<State, StateInfo>();

	private Dictionary<TransitionKey, TransitionInfo> transitions = new Dictionary<TransitionKey, TransitionInfo>();

	private Dictionary<State, List<TransitionInfo>> transitionsBySource = new Dictionary<State, List<TransitionInfo>>();

	public static void Init()
	{
		InitStateHashDictionary();
		InitParameterHashDictionary();
		left = new AvatarAnimation();
		left.Init("Config/Carl_Animator_Controller_Left", "Config/AvatarAnimationConfigLeft");
		right = new AvatarAnimation();
		right.Init("Config/Carl_Animator_Controller_Right", "Config/AvatarAnimationConfigRight");
	}

	public static void InitHashesOnly()
	{
		InitStateHashDictionary();
		InitParameterHashDictionary();
	}

	/// <summary>
	/// Controller config loads first so triggers are known when transitions convert, and states
	/// load before InitLocomotion looks up the movement states.
	/// </summary>
	private void Init(string animatorControllerConfigPath, string avatarAnimationConfigPath)
	{
		LoadAnimatorControllerConfig(animatorControllerConfigPath);
		LoadAvatarAnimationConfig(avatarAnimationConfigPath);
		InitLocomotion();
	}

	/// <summary>
	/// Any value other than Left (0) selects the right-handed instance.
	/// </summary>
	public static AvatarAnimation Lookup(Handedness h)
	{
		return (h != 0) ? right : left;
	}

	public StateInfo FindStateInfo(State state)
	{
		StateInfo value = null;
		states.TryGetValue(state, out value);
		return value;
	}

	public TransitionInfo FindTransitionInfo(State source, State dest)
	{
		TransitionKey key = default(TransitionKey);
		key.source = source;
		key.dest = dest;
		TransitionKey key2 = key;
		TransitionInfo value = null;
		transitions.TryGetValue(key2, out value);
		return value;
	}

	/// <summary>
	/// Returns a fresh copy, so callers may change the list without touching the tables.
	/// </summary>
	public List<TransitionInfo> FindTransitionInfoBySource(State source)
	{
		List<TransitionInfo> value = null;
		if (!transitionsBySource.TryGetValue(source, out value))
		{
			value = emptyTransitionList;
		}
		return new List<TransitionInfo>(value);
	}

	/// <summary>
	/// For example, State.Walk hashes the string "Base Layer.Walk".
	/// </summary>
	public static int GetHashFromState(State state)
	{
		return Animator.StringToHash("Base Layer." + state);
	}

	/// <summary>
	/// Unknown hashes, or any hash before the tables are initialised, give None.
	/// </summary>
	public static State GetStateFromHash(int hash)
	{
		State value = State.None;
		hashStateDictionary.TryGetValue(hash, out value);
		return value;
	}

	public EventInfo FindEventInfo(State state, Event e)
	{
		StateInfo stateInfo = FindStateInfo(state);
		return (stateInfo == null) ? null : stateInfo.FindEventInfo(e);
	}

	public float GetEventTime(State state, Event e)
	{
		StateInfo stateInfo = FindStateInfo(state);
		return (stateInfo == null) ? 0f : stateInfo.GetEventTime(e);
	}

	public Vector3 GetEventPosition(State state, Event e)
	{
		StateInfo stateInfo = FindStateInfo(state);
		return (stateInfo == null) ? Vector3.zero : stateInfo.GetEventPosition(e);
	}

	public static int GetParameterHash(Parameter p)
	{
		// Throws if the hash tables have not been initialised.
		return parameterHashDictionary[p];
	}

	private static void InitStateHashDictionary()
	{
		foreach (State value in Enum.GetValues(typeof(State)))
		{
			// None is skipped; an unmatched hash already resolves to None.
			if (value != 0)
			{
				hashStateDictionary[GetHashFromState(value)] = value;
			}
		}
	}

	private static void InitParameterHashDictionary()
	{
		foreach (Parameter value in Enum.GetValues(typeof(Parameter)))
		{
			parameterHashDictionary.Add(value, Animator.StringToHash(value.ToString()));
		}
	}

	private void LoadAnimatorControllerConfig(string resourcePath)
	{
		AnimatorControllerConfig config = AnimatorControllerConfig.LoadFromResource(resourcePath);
		LoadTriggerParameters(config);
		LoadTransitions(config);
	}

	private void LoadTriggerParameters(AnimatorControllerConfig config)
	{
		foreach (AnimatorControllerConfig.ParameterInfo parameter in config.parameters)
		{
			if (parameter.type == AnimatorControllerConfig.ParameterType.Trigger)
			{
				// Trigger names that are not Parameter members parse to None and are dropped.
				Parameter parameter2 = EnumHelper.ParseOrDefault<Parameter>(parameter.name);
				if (parameter2 != 0)
				{
					triggerParameters.Add(parameter2);
				}
			}
		}
	}

	private void LoadTransitions(AnimatorControllerConfig config)
	{
		foreach (AnimatorControllerConfig.TransitionInfo transition in config.transitions)
		{
			TransitionInfo transitionInfo = ConvertTransition(transition);
			if (transitionInfo != null)
			{
				AddTransition(transitionInfo);
			}
		}
	}

	/// <summary>
	/// Returns null when either state name fails to parse, and LoadTransitions then skips the
	/// transition.
	/// </summary>
	private TransitionInfo ConvertTransition(AnimatorControllerConfig.TransitionInfo t)
	{
		State value = State.None;
		if (!EnumHelper.TryParse(t.srcState, out value))
		{
			return null;
		}
		State value2 = State.None;
		if (!EnumHelper.TryParse(t.dstState, out value2))
		{
			return null;
		}
		TransitionInfo transitionInfo = new TransitionInfo();
		transitionInfo.current = value;
		transitionInfo.next = value2;
		transitionInfo.transitionDuration = t.transitionDuration;
		transitionInfo.transitionOffset = t.transitionOffset;
		transitionInfo.triggerParameters = new List<Parameter>();
		transitionInfo.flagParameters = new List<Parameter>();
		// Holds the same list object as the config, not a copy.
		transitionInfo.conditions = t.conditions;
		foreach (AnimatorControllerConfig.ConditionInfo condition in t.conditions)
		{
			switch (condition.conditionMode)
			{
			case AnimatorControllerConfig.ConditionMode.ExitTime:
				// If several ExitTime conditions exist, the last one wins.
				transitionInfo.exitTime = condition.exitTime;
				break;
			case AnimatorControllerConfig.ConditionMode.If:
			{
				// Names that are not Parameter members parse to None and land in flagParameters,
				// since None is never added as a trigger.
				Parameter parameter = EnumHelper.ParseOrDefault<Parameter>(condition.conditionEvent);
				if (triggerParameters.Contains(parameter))
				{
					transitionInfo.triggerParameters.Add(parameter);
				}
				else
				{
					transitionInfo.flagParameters.Add(parameter);
				}
				break;
			}
			}
		}
		return transitionInfo;
	}

	private void AddTransition(TransitionInfo t)
	{
		TransitionKey key = default(TransitionKey);
		key.source = t.current;
		key.dest = t.next;
		TransitionKey key2 = key;
		// Add throws if the config lists the same source and destination twice.
		transitions.Add(key2, t);
		List<TransitionInfo> value = null;
		if (!transitionsBySource.TryGetValue(t.current, out value))
		{
			value = new List<TransitionInfo>();
			transitionsBySource.Add(t.current, value);
		}
		value.Add(t);
	}

	/// <summary>
	/// Removes the transition from both tables so they stay consistent.
	/// </summary>
	private void RemoveTransition(TransitionInfo t)
	{
		TransitionKey key = default(TransitionKey);
		key.source = t.current;
		key.dest = t.next;
		TransitionKey key2 = key;
		transitions.Remove(key2);
		List<TransitionInfo> value = null;
		if (transitionsBySource.TryGetValue(t.current, out value))
		{
			value.Remove(t);
		}
	}

	private void LoadAvatarAnimationConfig(string resourcePath)
	{
		AvatarAnimationConfig config = AvatarAnimationConfig.LoadFromResource(resourcePath);
		LoadStates(config);
	}

	private void LoadStates(AvatarAnimationConfig config)
	{
		foreach (AvatarAnimationConfig.StateInfo state in config.states)
		{
			StateInfo stateInfo = ConvertState(state);
			if (stateInfo != null)
			{
				// Add throws if the config names the same state twice.
				states.Add(stateInfo.state, stateInfo);
			}
		}
		// Locomotion is checked before InitLocomotion adds it, so it is warned about here unless
		// the config also defines it.
		foreach (State value in Enum.GetValues(typeof(State)))
		{
			if (value != 0 && !states.ContainsKey(value))
			{
                UnityEngine.Debug.LogWarning("Missing state: " + value);
			}
		}
	}

	private static StateInfo ConvertState(AvatarAnimationConfig.StateInfo s)
	{
		State state = EnumHelper.ParseOrDefault<State>(s.name);
		if (state == State.None)
		{
			return null;
		}
		AnimationStateInfo animationStateInfo = new AnimationStateInfo();
		animationStateInfo.state = state;
		animationStateInfo.events = ConvertEvents(s.events);
		animationStateInfo._length = s.length;
		if (s.length > 0f)
		{
			// Average velocity is the final root displacement over length: (0,0,3) over 1.5 gives
			// (0,0,2). A zero length keeps the zero velocity and avoids the division.
			animationStateInfo._velocity = s.rootPosition.Evaluate(s.length) / s.length;
		}
		animationStateInfo.loop = s.loop;
		animationStateInfo.rootPosition = s.rootPosition;
		animationStateInfo.rootRotation = s.rootRotation;
		return animationStateInfo;
	}

	private static Dictionary<Event, EventInfo> ConvertEvents(List<AvatarAnimationConfig.EventInfo> events)
	{
		Dictionary<Event, EventInfo> dictionary = new Dictionary<Event, EventInfo>();
		foreach (AvatarAnimationConfig.EventInfo @event in events)
		{
			EventInfo eventInfo = ConvertEvent(@event);
			if (eventInfo != null)
			{
				// Add throws on a duplicate event within one state.
				dictionary.Add(eventInfo.id, eventInfo);
			}
		}
		return dictionary;
	}

	private static EventInfo ConvertEvent(AvatarAnimationConfig.EventInfo src)
	{
		Event value = Event.None;
		if (!EnumHelper.TryParse(src.name, out value))
		{
			return null;
		}
		return new EventInfo
		{
			id = value,
			position = src.position,
			time = src.time
		};
	}

	/// <summary>
	/// Builds a two-level tree: the outer level is keyed on Speed (0, 0.5, 1) and picks walk, jog
	/// or run subtrees. Each subtree is keyed on Direction (-1, 0, 1), with shuffle-left and
	/// shuffle-right on either side. The shuffles run at timeScale 0.25, 0.5 and 1 in the walk, jog
	/// and run subtrees respectively.
	/// </summary>
	private void InitLocomotion()
	{
		StateInfo stateInfo = FindStateInfo(State.Movement_Walk);
		StateInfo stateInfo2 = FindStateInfo(State.Movement_Jog);
		StateInfo stateInfo3 = FindStateInfo(State.Movement_Run);
		StateInfo stateInfo4 = FindStateInfo(State.Movement_Shuffle_Left);
		StateInfo stateInfo5 = FindStateInfo(State.Movement_Shuffle_Right);
		BlendTreeStateInfo blendTreeStateInfo = new BlendTreeStateInfo(Parameter.Direction);
		blendTreeStateInfo.AddChild(-1f, stateInfo4, 0.25f);
		blendTreeStateInfo.AddChild(0f, stateInfo);
		blendTreeStateInfo.AddChild(1f, stateInfo5, 0.25f);
		BlendTreeStateInfo blendTreeStateInfo2 = new BlendTreeStateInfo(Parameter.Direction);
		blendTreeStateInfo2.AddChild(-1f, stateInfo4, 0.5f);
		blendTreeStateInfo2.AddChild(0f, stateInfo2);
		blendTreeStateInfo2.AddChild(1f, stateInfo5, 0.5f);
		BlendTreeStateInfo blendTreeStateInfo3 = new BlendTreeStateInfo(Parameter.Direction);
		blendTreeStateInfo3.AddChild(-1f, stateInfo4);
		blendTreeStateInfo3.AddChild(0f, stateInfo3);
		blendTreeStateInfo3.AddChild(1f, stateInfo5);
		BlendTreeStateInfo blendTreeStateInfo4 = new BlendTreeStateInfo(Parameter.Speed);
		blendTreeStateInfo4.AddChild(0f, blendTreeStateInfo);
		blendTreeStateInfo4.AddChild(0.5f, blendTreeStateInfo2);
		blendTreeStateInfo4.AddChild(1f, blendTreeStateInfo3);
		blendTreeStateInfo4.state = State.Locomotion;
		blendTreeStateInfo4.loop = true;
		// The indexer replaces any Locomotion state loaded from config instead of throwing.
		states[State.Locomotion] = blendTreeStateInfo4;
		// Removes any Locomotion-to-Locomotion transition from both tables, so FindTransitionInfo
		// for that pair returns null afterwards.
		TransitionInfo transitionInfo = FindTransitionInfo(State.Locomotion, State.Locomotion);
		if (transitionInfo != null)
		{
			RemoveTransition(transitionInfo);
		}
	}
}
