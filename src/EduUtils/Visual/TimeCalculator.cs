using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// Turns distances into durations at a fixed speed: <c>distance</c> units every <c>time</c>
    /// seconds.
    /// </summary>
    public class TimeCalculator
    {
        private readonly float distance;
        private readonly float time;

        public TimeCalculator(float distance, float time)
        {
            this.distance = distance;
            this.time = time;
        }

        /// <summary>Seconds needed to go from a to b.</summary>
        public float calcTime(Vector3 a, Vector3 b)
        {
            return Vector3.Distance(a, b) / distance * time;
        }
    }
}
