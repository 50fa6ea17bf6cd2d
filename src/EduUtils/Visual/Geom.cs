using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// Geometry helpers for moving objects.
    /// </summary>
    public static class Geom
    {
        /// <summary>
        /// Throws obj from <paramref name="from"/> toward <paramref name="to"/>: it is put at from and
        /// its Rigidbody2D (added if missing) is made kinematic and given <paramref name="velocity"/>
        /// units per second along the line, so it flies straight on through and past the target.
        /// </summary>
        public static void launchObj(GameObject obj, Vector3 from, Vector3 to, float velocity)
        {
            obj.transform.position = from;
            Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
            if (body == null)
            {
                body = obj.AddComponent<Rigidbody2D>();
            }

            body.isKinematic = true;
            Vector2 direction = ((Vector2)(to - from)).normalized;
            body.velocity = direction * velocity;
        }
    }
}
