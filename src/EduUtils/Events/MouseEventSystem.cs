using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Raises MouseEvent with its own GameObject when the pointer presses, clicks, enters, stays on
    /// or leaves it.
    /// </summary>
    public class MouseEventSystem : MouseEventReceiver
    {
        public delegate void MouseEventDelegate(GameObject target, MouseEventType type);

        public event MouseEventDelegate MouseEvent;

        internal override void RaiseMouseEvent(MouseEventType type)
        {
            MouseEvent?.Invoke(gameObject, type);
        }
    }
}
