/*
 * Drives one avatar's Unity Animator through an enum-based layer of states and parameters supplied
 * by AvatarAnimation, and serves as that layer's parameter provider. A transition is requested by
 * naming a target state. The matching TransitionInfo is checked against its flags and exit time,
 * and its triggers then fire either at once or, when it has an offset, from Update after the
 * delay. Poses are written to the transform at once and again in LateUpdate. Root target matching
 * is stored by MatchTarget and applied in Update once the animator is in the named state.
 * Catch-hand and look-at IK follow animator float weights.
 */
using Baseball;
using UnityEngine;
using System.Collections.Generic;

public class AvatarAnimationController : MonoBehaviour, AvatarAnimation.IParameterProvider {

    #region Member Types

    /// <summary>
    /// A transition whose triggers fire on the first Update where Time.time is past time; set by
    /// SetPendingTransition and cleared once it fires or by Clear.
    /// </summary>
    private class PendingTransition {
        public float time;
        public AvatarAnimation.TransitionInfo transitionInfo;
    }

    /// <summary>
    /// Arguments for Animator.MatchTarget, held until the base layer is in the state with nameHash;
    /// startTime and targetTime are absolute Time.time values that ApplyMatchTarget turns into
    /// normalized times.
    /// </summary>
    private class MatchTargetInfo {
        public Vector3 matchPosition;
        public Quaternion matchRotation;
        public AvatarTarget targetBodyPart;
        public MatchTargetWeightMask weightMask;
        public int layer;
        public int nameHash;
        public float startTime;
        public float targetTime;
    }

    #endregion

    #region Member Variables

    public RuntimeAnimatorController controllerLeft;
    public RuntimeAnimatorController controllerRight;

    /// <summary>
    /// While either target is null its IK pass in OnAnimatorIK is skipped.
    /// </summary>
    public Vector3? lookTarget;
    public Vector3? catchTarget;

    /// <summary>
    /// All state queries, Play calls and match targets use only the base layer.
    /// </summary>
    private const int kBaseLayerIndex = 0;

    /// <summary>
    /// Starts at Right, and SetHandedness acts only on a change, so assigning Right again never
    /// assigns controllerRight.
    /// </summary>
    private AvatarAnimation.Handedness _handedness = AvatarAnimation.Handedness.Right;
    /// <summary>
    /// Pose to re-apply in LateUpdate and then clear; set by SetPose.
    /// </summary>
    private Pose? pendingPose;
    private PendingTransition pendingTransition;
    private MatchTargetInfo matchTargetInfo;

    #endregion

    #region Member Properties

    /// <summary>
    /// Assigned in Awake; every member that touches the animator needs Awake to have run first.
    /// </summary>
    public Animator animator { get; private set; }

    public AvatarAnimation.State currentState {
        get { return GetCurrentState(); }
    }

    public AvatarAnimation.State nextState {
        get { return GetNextState(); }
    }

    public float time {
        get { return GetTime(); }
    }

    public float normalizedTime {
        get { return GetNormalizedTime(); }
    }

    public Pose currentPose {
        get { return GetPose(); }
    }

    public AvatarAnimation.Handedness handedness {
        get { return _handedness; }
        set { SetHandedness(value); }
    }

    /// <summary>
    /// Looked up again on each access, so state lengths, transitions and trigger lists follow the
    /// current handedness.
    /// </summary>
    public AvatarAnimation avatarAnimationInfo {
        get { return AvatarAnimation.Lookup(_handedness); }
    }

    #endregion

    #region MonoBehaviour Methods

    private void Awake() {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// A stored match target is retried each frame until ApplyMatchTarget reports it done. A
    /// pending transition fires only when Time.time is strictly greater than its time.
    /// </summary>
    private void Update() {
        if (matchTargetInfo != null && ApplyMatchTarget(matchTargetInfo)) {
            ClearMatchTarget();
        }
        if (pendingTransition != null && pendingTransition.time < Time.time) {
            Transition(pendingTransition.transitionInfo);
            ClearPendingTransition();
        }
    }

    /// <summary>
    /// LateUpdate runs after the animation update, so the pose written here replaces any movement
    /// the animation applied to the transform this frame.
    /// </summary>
    private void LateUpdate() {
        if (pendingPose != null) {
            UpdatePose(pendingPose.Value);
            pendingPose = null;
        }
    }

    /// <summary>
    /// IK weights come from the animator's CatchIK and LookIK float parameters, so animation curves
    /// decide when each goal is active; a weight of zero or less leaves that goal unset. The catch
    /// target drives the left hand whatever the handedness.
    /// </summary>
    private void OnAnimatorIK(int layer) {
        if (catchTarget != null) {
            var weight = animator.GetFloat("CatchIK");
            if (weight > 0) {
                animator.SetIKPosition(AvatarIKGoal.LeftHand, catchTarget.Value);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, weight);
            }
        }
        if (lookTarget != null) {
            var weight = animator.GetFloat("LookIK");
            if (weight > 0) {
                animator.SetLookAtPosition(lookTarget.Value);
                animator.SetLookAtWeight(weight);
            }
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Each get/set wrapper maps the enum parameter to its hash through
    /// AvatarAnimation.GetParameterHash before calling the animator.
    /// </summary>
    public bool GetBool(AvatarAnimation.Parameter p) {
        return animator.GetBool(AvatarAnimation.GetParameterHash(p));
    }

    public void SetBool(AvatarAnimation.Parameter p, bool value) {
        animator.SetBool(AvatarAnimation.GetParameterHash(p), value);
    }

    public float GetFloat(AvatarAnimation.Parameter p) {
        return animator.GetFloat(AvatarAnimation.GetParameterHash(p));
    }

    public int GetInteger(AvatarAnimation.Parameter p) {
        return animator.GetInteger(AvatarAnimation.GetParameterHash(p));
    }

    public void SetInteger(AvatarAnimation.Parameter p, int value) {
        animator.SetInteger(AvatarAnimation.GetParameterHash(p), value);
    }

    public void SetFloat(AvatarAnimation.Parameter p, float value) {
        animator.SetFloat(AvatarAnimation.GetParameterHash(p), value);
    }

    public void SetTrigger(AvatarAnimation.Parameter p) {
        animator.SetTrigger(AvatarAnimation.GetParameterHash(p));
    }

    public void ResetTrigger(AvatarAnimation.Parameter p) {
        animator.ResetTrigger(AvatarAnimation.GetParameterHash(p));
    }

    /// <summary>
    /// Clears every trigger listed for the current handedness, so a trigger set earlier cannot fire
    /// a transition later.
    /// </summary>
    public void ResetTriggers() {
        foreach (var t in avatarAnimationInfo.triggerParameters) {
            ResetTrigger(t);
        }
    }

    /// <summary>
    /// True when the current base-layer state, or the next one during a transition, is state and
    /// its elapsed seconds are within timeWindow of time. Example: length 2s and normalizedTime 0.6
    /// give 1.2s; with time 1.0 and window 0.25, |0.2| &lt;= 0.25 matches.
    /// </summary>
    public bool MatchStateTime(AvatarAnimation.State state, float time, float timeWindow) {
        if (IsSameStateAndTime(animator.GetCurrentAnimatorStateInfo(kBaseLayerIndex), state, time, timeWindow)) {
            return true;
        }
        if (animator.IsInTransition(kBaseLayerIndex)) {
            if (IsSameStateAndTime(animator.GetNextAnimatorStateInfo(kBaseLayerIndex), state, time, timeWindow)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Looks up the edge only from the current state, ignoring any state being blended toward. It
    /// fails when no edge exists, when any flag parameter is false, or when the exit time would not
    /// be reached by the time the triggers fire. Example: current length 2s and exitTime 0.75 give
    /// 1.5s; target length 1s and offset 0.3 give 0.3s. At 1.3s elapsed, 1.3 + 0.3 &gt;= 1.5 passes
    /// and the triggers fire 0.3s later.
    /// </summary>
    public bool Transition(AvatarAnimation.State targetState) {
        var currentInfo = animator.GetCurrentAnimatorStateInfo(kBaseLayerIndex);
        var current = GetState(currentInfo);
        var transitionInfo = avatarAnimationInfo.FindTransitionInfo(current, targetState);
        if (transitionInfo == null) {
            LogFormat("{0}->{1} failed: no transition", current, targetState);
            return false;
        }
        foreach (var p in transitionInfo.flagParameters) {
            if (!GetBool(p)) {
                LogFormat("{0}->{1} failed: missing flag: {2}", current, targetState, p);
               return false;
            }
        }
        var targetInfo = avatarAnimationInfo.FindStateInfo(targetState);
        var time = GetTime(currentInfo);
        // Delay before the triggers fire, in seconds: the target state's length scaled by the
        // edge's offset.
        var transitionTime = targetInfo.length * transitionInfo.transitionOffset;
        // A null exit time counts as 0, so for such edges this check fails only if the summed
        // times are negative.
        var exitTime = (transitionInfo.exitTime ?? 0.0f) * currentInfo.length;
        if (time + transitionTime < exitTime) {
            LogFormat("{0}->{1} failed: exit time", current, targetState);
            return false;
        }
        // With no delay the triggers are set now through the private Transition overload;
        // otherwise any earlier pending transition is replaced.
        if (transitionTime > 0.0f) {
            SetPendingTransition(Time.time + transitionTime, transitionInfo);
        } else {
            Transition(transitionInfo);
        }
        LogFormat("{0}->{1}: ok", current, targetState);
        return true;
    }

    /// <summary>
    /// Jumps straight to state, turning seconds into normalized time by the state's stored length.
    /// </summary>
    public void Play(AvatarAnimation.State state, float time = 0.0f) {
        LogFormat("Play: state={0} time={1}", state, time);
        var state_info = avatarAnimationInfo.FindStateInfo(state);
        var normalized_time = time / state_info.length;
        animator.Play(state.ToString(), kBaseLayerIndex, normalized_time);
    }

    /// <summary>
    /// Fast-forwards through a chain of states. For each state it picks the earliest active
    /// outgoing edge. If the remaining time reaches that edge's exit, it applies root motion up to
    /// the exit, moves to the next state at offset times length, and subtracts the time used.
    /// Example: A has length 2 and an edge exiting at 0.5 (1s) with offset 0.25 into B of length 4
    /// (start 1s). Asked for 1.5s, it applies A's root pose 0 to 1 and keeps 0.5. If B's exit is
    /// not reached, it applies B's root pose 1 to 1.5, then plays B at 1.5/4 = 0.375.
    /// </summary>
    public void Play(AvatarAnimation.State state, Pose startPose, float time = 0.0f) {
        LogFormat("Play: state={0} pose=XXX time={1}", state, time);
        var pose = startPose;
        var transitionOffset = 0.0f;
        float length;
        while (true) {
            var info = avatarAnimationInfo.FindStateInfo(state);
            // GetLength receives this controller as its parameter provider, unlike the stored
            // length used by the other Play overload.
            length = info.GetLength(this);
            var stateStartTime = transitionOffset * length;
            var transitions = avatarAnimationInfo.FindTransitionInfoBySource(state);
            // TestConditions is called without a time here, so exit-time conditions pass and only
            // parameter conditions and the smallest exit time decide the edge.
            var transition = FindFirstActiveTransition(transitions);
            if (transition != null) {
                var exitTime = (transition.exitTime ?? 0.0f) * length;
                if (stateStartTime + time >= exitTime) {
                    pose.Apply(info.GetRootPose(this, stateStartTime, exitTime));
                    state = transition.next;
                    transitionOffset = transition.transitionOffset;
                    time -= exitTime - stateStartTime;
                    // The skipped edge's triggers are reset so they cannot fire that transition
                    // again once the animator is playing the later state.
                    foreach (var p in transition.triggerParameters) {
                        ResetTrigger(p);
                    }
                    continue;
                }
            }
            pose.Apply(info.GetRootPose(this, stateStartTime, stateStartTime + time));
            // Converts the remainder into time measured from the final state's own start, which
            // the normalized time below needs.
            time += stateStartTime;
            break;
        }
        LogFormat("Play: actualState={0}", state);
        animator.Play(state.ToString(), kBaseLayerIndex, time / length);
        SetPose(pose);
    }

    /// <summary>
    /// Applied now so code reading the transform this frame sees it, and again in LateUpdate so
    /// this frame's animation cannot move it away.
    /// </summary>
    public void SetPose(Pose p) {
        UpdatePose(p);
        pendingPose = p;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Among edges whose conditions pass, keeps the smallest exit time, with null counted as 0;
    /// ties keep the earlier edge, and an empty list or no passing edge gives null.
    /// </summary>
    private AvatarAnimation.TransitionInfo FindFirstActiveTransition(List<AvatarAnimation.TransitionInfo> transitions) {
        AvatarAnimation.TransitionInfo first = null;
        foreach (var t in transitions) {
            if (TestConditions(t)) {
                if (first == null || (t.exitTime ?? 0.0f) < (first.exitTime ?? 0.0f)) {
                    first = t;
                }
            }
        }
        return first;
    }

    /// <summary>
    /// The default of positive infinity makes every ExitTime condition true.
    /// </summary>
    private bool TestConditions(AvatarAnimation.TransitionInfo t, float normalizedTime = float.PositiveInfinity) {
        foreach (var c in t.conditions) {
            if (!TestCondition(c, normalizedTime)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Parameters are read by the condition's event name. Equals and NotEqual use approximate float
    /// comparison, and any mode not listed counts as satisfied.
    /// </summary>
    private bool TestCondition(AnimatorControllerConfig.ConditionInfo c, float normalizedTime) {
        switch (c.conditionMode) {
        case AnimatorControllerConfig.ConditionMode.Equals:
            return Mathf.Approximately(animator.GetFloat(c.conditionEvent), c.eventThreshold);
        case AnimatorControllerConfig.ConditionMode.ExitTime:
            return normalizedTime >= c.exitTime;
        case AnimatorControllerConfig.ConditionMode.Greater:
            return animator.GetFloat(c.conditionEvent) > c.eventThreshold;
        case AnimatorControllerConfig.ConditionMode.If:
            return animator.GetBool(c.conditionEvent);
        case AnimatorControllerConfig.ConditionMode.IfNot:
            return !animator.GetBool(c.conditionEvent);
        case AnimatorControllerConfig.ConditionMode.Less:
            return animator.GetFloat(c.conditionEvent) < c.eventThreshold;
        case AnimatorControllerConfig.ConditionMode.NotEqual:
            return !Mathf.Approximately(animator.GetFloat(c.conditionEvent), c.eventThreshold);
        default:
            return true;
        }
    }

    /// <summary>
    /// Stops locomotion, drops set triggers, the pending transition and the stored match target,
    /// and cancels any running match without snapping to its target.
    /// </summary>
    public void Clear() {
        SetFloat(AvatarAnimation.Parameter.Speed, 0.0f);
        SetFloat(AvatarAnimation.Parameter.Direction, 0.0f);
        ResetTriggers();
        ClearPendingTransition();
        ClearMatchTarget();
        if (animator.isMatchingTarget) {
            animator.InterruptMatchTarget(false);
        }
    }

    /// <summary>
    /// Tries a legal transition first and falls back to jumping to the start of s with Play.
    /// </summary>
    public void EnterState(AvatarAnimation.State s) {
        Log("EnterState: " + s);
        if (!Transition(s)) {
            Play(s);
        }
    }

    public void Run(float speed, float direction) {
        SetFloat(AvatarAnimation.Parameter.Speed, speed);
        SetFloat(AvatarAnimation.Parameter.Direction, direction);
    }

    /// <summary>
    /// Matches the whole root position and rotation at full weight, starting from the current time.
    /// </summary>
    public void MatchTarget(AvatarAnimation.State s, Pose pose, float targetTime) {
        MatchTarget(s, pose.position, pose.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 1.0f), Time.time, targetTime);
    }

    /// <summary>
    /// Replaces any earlier request and cancels matching already running; the animator call itself
    /// happens later, from Update through ApplyMatchTarget.
    /// </summary>
    public void MatchTarget(AvatarAnimation.State s, Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startTime, float targetTime) {
        matchTargetInfo = new MatchTargetInfo();
        matchTargetInfo.matchPosition = matchPosition;
        matchTargetInfo.matchRotation = matchRotation;
        matchTargetInfo.targetBodyPart = targetBodyPart;
        matchTargetInfo.weightMask = weightMask;
        matchTargetInfo.startTime = startTime;
        matchTargetInfo.targetTime = targetTime;
        matchTargetInfo.nameHash = AvatarAnimation.GetHashFromState(s);
        matchTargetInfo.layer = kBaseLayerIndex;
        if (animator.isMatchingTarget) {
            animator.InterruptMatchTarget(false);
        }
    }

    #endregion

    #region Animator Helpers

    private AvatarAnimation.State GetCurrentState() {
        return GetState(animator.GetCurrentAnimatorStateInfo(kBaseLayerIndex));
    }

    /// <summary>
    /// Returns None when the base layer is not in a transition.
    /// </summary>
    private AvatarAnimation.State GetNextState() {
        if (animator.IsInTransition(kBaseLayerIndex)) {
            return GetState(animator.GetNextAnimatorStateInfo(kBaseLayerIndex));
        }
        return AvatarAnimation.State.None;
    }

    private static AvatarAnimation.State GetState(AnimatorStateInfo info) {
        return AvatarAnimation.GetStateFromHash(info.nameHash);
    }

    private float GetTime() {
        return GetTime(animator.GetCurrentAnimatorStateInfo(kBaseLayerIndex));
    }

    /// <summary>
    /// Elapsed seconds in the state; for a looping state normalizedTime can exceed 1, so this
    /// counts every loop played.
    /// </summary>
    private static float GetTime(AnimatorStateInfo info) {
        return info.normalizedTime * info.length;
    }

    private float GetNormalizedTime() {
        return animator.GetCurrentAnimatorStateInfo(kBaseLayerIndex).normalizedTime;
    }

    private static bool IsSameStateAndTime(AnimatorStateInfo info, AvatarAnimation.State state, float time, float timeWindow) {
        return (GetState(info) == state && Mathf.Abs(GetTime(info) - time) <= timeWindow);
    }

    /// <summary>
    /// Only sets the edge's triggers; the animator controller then performs the transition.
    /// </summary>
    private void Transition(AvatarAnimation.TransitionInfo transition) {
        foreach (var p in transition.triggerParameters) {
            SetTrigger(p);
        }
    }

    /// <summary>
    /// Returns false to retry next frame while the layer is in transition or not yet in the target
    /// state. Returns true once matching has started, or at once for a state of zero length, where
    /// no match is started. message_time is the Time.time at which the state began. Example: length
    /// 2 and normalizedTime 0.5 at time 10 give a start of 9. For startTime 9.5 and targetTime
    /// 10.8, start is max(0.25, 0.5) = 0.5 and target is 0.9.
    /// </summary>
    private bool ApplyMatchTarget(MatchTargetInfo matchTargetInfo) {
        if (animator.IsInTransition(kBaseLayerIndex)) {
            return false;
        }
        var info = animator.GetCurrentAnimatorStateInfo(matchTargetInfo.layer);
        if (info.nameHash != matchTargetInfo.nameHash) {
            return false;
        }
        if (info.length <= 0.0f) {
            return true;
        }
        var message_time = Time.time - (info.normalizedTime * info.length);
        var start_normalized_time = Mathf.Max((matchTargetInfo.startTime - message_time) / info.length, info.normalizedTime);
        var target_normalized_time = (matchTargetInfo.targetTime - message_time) / info.length;
        // A state that does not loop cannot pass its end, so the target is capped at 1.
        if (!info.loop) {
            target_normalized_time = Mathf.Min(target_normalized_time, 1.0f);
        }
        if (animator.isMatchingTarget) {
            animator.InterruptMatchTarget(false);
        }
        // Correct normalized times so they are relative to the current loop, not the entire animation
        var loop_offset = Mathf.Floor(info.normalizedTime);
        // Example: at normalizedTime 2.4 the offset is 2, so start 2.5 and target 2.9 become 0.5
        // and 0.9.
        start_normalized_time -= loop_offset;
        target_normalized_time -= loop_offset;
        LogFormat("MatchTarget: startNormalizedTime={0} targetNormalizedTime={1}", start_normalized_time, target_normalized_time);
        animator.MatchTarget(matchTargetInfo.matchPosition, matchTargetInfo.matchRotation, matchTargetInfo.targetBodyPart, matchTargetInfo.weightMask, start_normalized_time, target_normalized_time);
        return true;
    }

    private void ClearMatchTarget() {
        matchTargetInfo = null;
    }

    private void SetPendingTransition(float time, AvatarAnimation.TransitionInfo transitionInfo) {
        pendingTransition = new PendingTransition();
        pendingTransition.time = time;
        pendingTransition.transitionInfo = transitionInfo;
    }

    private void ClearPendingTransition() {
        pendingTransition = null;
    }

    #endregion

    #region Transform Helpers

    private Pose GetPose() {
        return new Pose(transform.position, transform.rotation);
    }

    private void UpdatePose(Pose pose) {
        transform.position = pose.position;
        transform.rotation = pose.rotation;
    }

    #endregion

    #region Private Helpers

    /// <summary>
    /// Swaps the runtime controller only when the side changes, which also means
    /// avatarAnimationInfo now reads the other side's data.
    /// </summary>
    private void SetHandedness(AvatarAnimation.Handedness h) {
        if (h != _handedness) {
            _handedness = h;
            animator.runtimeAnimatorController = GetAnimatorController(h);
        }
    }

    /// <summary>
    /// Any value other than Left gives the right-handed controller.
    /// </summary>
    private RuntimeAnimatorController GetAnimatorController(AvatarAnimation.Handedness h) {
        switch (h) {
        case AvatarAnimation.Handedness.Left:    return controllerLeft;
        default:                                 return controllerRight;
        }
    }

    /// <summary>
    /// Both log helpers have empty bodies, so their calls produce no output.
    /// </summary>
    private void LogFormat(string format, params object[] args) {
    }

    private void Log(string s) {
    }

    #endregion

}
