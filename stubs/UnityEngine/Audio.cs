// Stand-in for Unity's audio (clips with a length, sources that report each Play; nothing is heard),
// written for this project; not Unity's code.
using UnityStandIn;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        float seconds;

        /// <summary>Seconds: samples / frequency.</summary>
        public float length => seconds;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, seconds = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (m_Clip == null || !CanPlay()) return;
            Engine.RaiseSoundPlayed(m_Clip);
        }

        /// <summary>Nothing is heard, so there is nothing to stop.</summary>
        public void Stop() { }
    }
}
