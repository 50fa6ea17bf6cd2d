using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// An AudioClip registered with the SoundManager on a layer; it can be played any number of
    /// times.
    /// </summary>
    public class SoundClip
    {
        private readonly SoundManager _manager;

        internal AudioClip Clip { get; }
        internal SoundLayer Layer { get; }

        internal SoundClip(SoundManager manager, AudioClip clip, SoundLayer layer)
        {
            _manager = manager;
            Clip = clip;
            Layer = layer;
        }

        /// <summary>Starts the clip and returns the playing sound.</summary>
        public AudibleSound Play()
        {
            return _manager.StartSound(this);
        }
    }
}
