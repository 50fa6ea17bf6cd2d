using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Base of the components that take pointer events from the MouseEventProccessor. An object
    /// with a receiver gets the events for its own colliders and for the colliders of its
    /// children that have no receiver of their own.
    /// </summary>
    public abstract class MouseEventReceiver : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
            MouseEventProccessor.Register(this);
        }

        protected virtual void OnDisable()
        {
            MouseEventProccessor.Unregister(this);
        }

        internal abstract void RaiseMouseEvent(MouseEventType type);
    }
}
