// Stand-in for Unity's ParticleSystem and Animator (state only, nothing is shown),
// written for this project; not Unity's code.
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>Plays for its duration (default 1 s), from Play or whenever its object becomes active (play on awake).</summary>
    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 1f;

        bool playing;
        double playEnd;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get => system.m_Duration; set => system.m_Duration = value; }
        }

        public MainModule main => new MainModule(this);

        public bool isPlaying => playing && gameObject.activeInHierarchy && Engine.time < playEnd - 1e-6;

        public void Play()
        {
            playing = true;
            playEnd = Engine.time + m_Duration;
        }

        internal override void Activated()
        {
            Play();
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>Nothing is shown, so the state asked for is not kept.</summary>
        public void Play(string stateName) { }
    }
}
