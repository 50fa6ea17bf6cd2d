using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// A camera that glides toward its target in x and y (its own z is kept), covering
    /// <c>followSpeed</c> of the remaining gap per second.
    /// </summary>
    public class FollowerCam : MonoBehaviour
    {
        public Transform target;

        [SerializeField] private float followSpeed = 2f;

        private void LateUpdate()
        {
            if (target == null)
            {
                return;
            }

            Vector3 destination = target.position;
            destination.z = transform.position.z;
            transform.position = Vector3.Lerp(transform.position, destination, Mathf.Clamp01(followSpeed * Time.deltaTime));
        }
    }
}
