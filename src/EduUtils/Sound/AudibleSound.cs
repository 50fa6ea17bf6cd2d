using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// One playing of a SoundClip. SoundComplete fires once, when the clip has played to its end;
    /// a sound that is stopped before does not fire it.
    /// </summary>
    public class AudibleSound
    {
        public delegate void SoundCompleteDelegate(AudibleSound sound);

        public event SoundCompleteDelegate SoundComplete;

        internal SoundClip SoundClip { get; }
        internal AudioSource Source { get; }

        private readonly float _endTime;

        /// <summary>True once it has played out or been stopped.</summary>
        internal bool Finished { get; private set; }

        internal AudibleSound(SoundClip soundClip, AudioSource source, float startTime)
        {
            SoundClip = soundClip;
            Source = source;
            _endTime = startTime + (soundClip.Clip != null ? soundClip.Clip.length : 0f);
        }

        internal void Stop()
        {
            if (Finished)
            {
                return;
            }

            Finished = true;
            if (Source != null)
            {
                Source.Stop();
            }
        }

        /// <summary>Called each frame by the manager; completes the sound when its time is up.</summary>
        internal void Tick(float now)
        {
            if (Finished)
            {
                return;
            }

            if (Source != null)
            {
                Source.volume = SoundClip.Layer.Volume;
            }

            if (now >= _endTime)
            {
                Finished = true;
                SoundComplete?.Invoke(this);
            }
        }
    }
}
