// Stand-in for the Unity engine's Animator: no animation runs; parameters, the played state and IK/match settings are kept.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> integers = new Dictionary<int, int>();
        readonly HashSet<int> triggers = new HashSet<int>();
        AnimatorStateInfo currentState;

        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool isMatchingTarget { get; private set; }

        public static int StringToHash(string name)
        {
            uint hash = 2166136261u;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                hash ^= b;
                hash *= 16777619u;
            }
            return (int)hash;
        }

        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public int GetInteger(int id) { int v; return integers.TryGetValue(id, out v) ? v : 0; }
        public void SetInteger(int id, int value) { integers[id] = value; }
        /// <summary>
        /// Triggers stay set until ResetTrigger, whereas Unity also clears one when a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(int id) { triggers.Add(id); }
        public void ResetTrigger(int id) { triggers.Remove(id); }

        /// <summary>
        /// The layer argument is ignored, and all layers share one current state, whereas Unity
        /// keeps a state for each layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            string path = stateName.IndexOf('.') >= 0 ? stateName : "Base Layer." + stateName;
            currentState.nameHash = StringToHash(path);
            if (!float.IsNegativeInfinity(normalizedTime)) currentState.normalizedTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return currentState; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        /// <summary>
        /// There is never a transition or a next state here, whereas Unity reports both while a
        /// transition plays.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime)
        {
            // This stays true until InterruptMatchTarget, whereas Unity clears it once the match
            // completes.
            isMatchingTarget = true;
        }

        public void InterruptMatchTarget(bool completeMatch) { isMatchingTarget = false; }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
    }

    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; }
        public bool loop { get; }
    }

    public enum AvatarTarget { Root = 0, LeftFoot = 2 }

    public enum AvatarIKGoal { LeftHand = 2 }

    public struct MatchTargetWeightMask
    {
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }

        public Vector3 positionXYZWeight { get; set; }
        public float rotationWeight { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }
    }
}
