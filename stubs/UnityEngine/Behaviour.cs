// Stand-in for the Unity engine's Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && !destroyed && owner != null && owner.activeInHierarchy) EngineHost.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && !destroyed && owner != null && owner.activeInHierarchy; } }
    }
}
