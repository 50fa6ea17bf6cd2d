using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Base of effects that tell when their particle systems are done.
    /// </summary>
    public abstract class ParticleSystemEvent : MonoBehaviour
    {
        public delegate void ParticlySystemDoneDelegate(ParticleSystemEvent target);

        public event ParticlySystemDoneDelegate ParticleSystemDone;

        protected void RaiseParticleSystemDone()
        {
            ParticleSystemDone?.Invoke(this);
        }
    }
}
