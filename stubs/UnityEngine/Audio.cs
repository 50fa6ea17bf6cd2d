// Stand-in for Unity's audio (clips with a length, sources that "play" for that long; nothing is heard),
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
        [SerializeField] bool m_Loop;

        bool playing;
        double playEnd;      // end of the clip started by Play
        double oneShotEnd;   // end of the longest PlayOneShot still sounding

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        /// <summary>True from Play until the clip's length has passed, or until Stop; loops play on.</summary>
        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                bool main = playing && (m_Loop || Engine.time < playEnd - 1e-6);
                return main || Engine.time < oneShotEnd - 1e-6;
            }
        }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (m_Clip == null || !CanPlay()) return;
            playing = true;
            playEnd = Engine.time + m_Clip.length;
            Engine.RaiseSoundPlayed(m_Clip);
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            oneShotEnd = System.Math.Max(oneShotEnd, Engine.time + clip.length);
            Engine.RaiseSoundPlayed(clip);
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = 0;
        }
    }
}
