using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Like MouseEventSystem, but the event carries the component of type T on the same object.
    /// </summary>
    public class GenericMouseEvent<T> : MouseEventReceiver where T : Component
    {
        public delegate void MouseEventDelegate(T target, MouseEventType type);

        public event MouseEventDelegate MouseEvent;

        internal override void RaiseMouseEvent(MouseEventType type)
        {
            MouseEvent?.Invoke(GetComponent<T>(), type);
        }
    }
}
