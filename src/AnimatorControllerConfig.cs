/*
 * Holds an animator controller description loaded from a JSON resource: layers, states,
 * transitions with their conditions, and parameters, each kept as a plain public-field record in a
 * flat list. States point to layers by index, and transitions point to states by name, so the
 * lists are tied together only by those values. LoadFromResource passes the path to JsonHelper and
 * returns the object it builds.
 */
using System;
using System.Collections.Generic;

public class AnimatorControllerConfig
{
    public enum ConditionMode : int
    {
        If = 1,
        IfNot = 2,
        Greater = 3,
        Less = 4,
        ExitTime = 5,
        Equals = 6,
        NotEqual = 7
    }

    /// <summary>
    /// The numbers skip 2 and 5 to 8, so a stored 2 casts to an unnamed value rather than failing.
    /// The default 0 is not a member either.
    /// </summary>
    public enum ParameterType : int
    {
        Float = 1,
        Int = 3,
        Boolean = 4,
        Trigger = 9,
    }

    public class LayerInfo
    {
        public string name;
        public float defaultWeight;
        public bool isIKPass;
    }

    public class StateInfo
    {
        public string name;
        /// <summary>
        /// This is an index into layers, not a name, so removing or reordering layers changes which
        /// layer a state belongs to.
        /// </summary>
        public int layerIndex;
        public float speed;
        public string motion;
        public bool isIKOnFeet;
        public bool isMirror;
    }

    public class TransitionInfo
    {
        /// <summary>
        /// Both ends are state names, unlike StateInfo, which refers to its layer by index.
        /// </summary>
        public string srcState;
        public string dstState;
        public float transitionDuration;
        public float transitionOffset;
        public bool isAtomic;
        public bool canTransitionToSelf;
        public List<ConditionInfo> conditions = new List<ConditionInfo>();
    }

    public class ConditionInfo
    {
        public ConditionMode conditionMode;
        public string conditionEvent;
        public float eventThreshold;
        public float exitTime;
    }

    public class ParameterInfo
    {
        public string name;
        public ParameterType type;
    }

    public List<LayerInfo> layers = new List<LayerInfo>();
    public List<StateInfo> states = new List<StateInfo>();
    public List<TransitionInfo> transitions = new List<TransitionInfo>();
    public List<ParameterInfo> parameters = new List<ParameterInfo>();

    public static AnimatorControllerConfig LoadFromResource(string path)
    {
        return JsonHelper.LoadFromResource<AnimatorControllerConfig>(path);
    }
}
