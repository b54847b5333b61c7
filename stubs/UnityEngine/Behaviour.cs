// Stand-in for UnityEngine's Behaviour (the Unity engine is not here): a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (awoken && owner.active) SendMessageTo(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}
