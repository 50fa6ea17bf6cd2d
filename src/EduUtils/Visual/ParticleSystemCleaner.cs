using EduUtils.Events;
using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// A one-shot effect: once none of its particle systems (on the object or below it) is
    /// playing any more, it raises ParticleSystemDone and destroys its GameObject.
    /// </summary>
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        private bool _done;

        private void Update()
        {
            if (_done)
            {
                return;
            }

            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
            {
                if (system.isPlaying)
                {
                    return;
                }
            }

            _done = true;
            RaiseParticleSystemDone();
            Destroy(gameObject);
        }
    }
}
