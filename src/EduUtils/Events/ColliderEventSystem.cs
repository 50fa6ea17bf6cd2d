using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Turns the object's OnTriggerEnter2D message into the TriggerEntered event.
    /// </summary>
    public class ColliderEventSystem : MonoBehaviour
    {
        public delegate void TriggerEnteredDelegate(ColliderEventSystem eventTarget, Collider2D other);

        public event TriggerEnteredDelegate TriggerEntered;

        private void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEntered?.Invoke(this, other);
        }
    }
}
