using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// Plays the game's sounds. One manager a scene, on its own GameObject: getInstance() makes it
    /// when needed and reset() throws it away with everything registered on it. Each playing gets
    /// its own AudioSource; CleanUp() removes the sources of sounds that are over.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager _instance;

        private readonly List<SoundLayer> _layers = new List<SoundLayer>();
        private readonly List<AudibleSound> _sounds = new List<AudibleSound>();

        public static SoundManager getInstance()
        {
            if (_instance == null)
            {
                _instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            }

            return _instance;
        }

        /// <summary>Stops and drops the current manager; the next getInstance() makes a fresh one.</summary>
        public static void reset()
        {
            if (_instance != null)
            {
                _instance.StopAll();
                Destroy(_instance.gameObject);
            }

            _instance = null;
        }

        /// <summary>Registers a clip on the named layer.</summary>
        public SoundClip addSound(AudioClip clip, string layerName)
        {
            return new SoundClip(this, clip, getLayerByName(layerName));
        }

        public AudibleSound Play(SoundClip soundClip)
        {
            return soundClip.Play();
        }

        /// <summary>Stops every sound that is playing.</summary>
        public void StopAll()
        {
            foreach (AudibleSound sound in _sounds)
            {
                sound.Stop();
            }
        }

        /// <summary>Removes the sounds that have played out or were stopped, with their AudioSources.</summary>
        public void CleanUp()
        {
            foreach (AudibleSound sound in _sounds)
            {
                if (sound.Finished && sound.Source != null)
                {
                    Destroy(sound.Source);
                }
            }

            _sounds.RemoveAll(sound => sound.Finished);
        }

        /// <summary>The layer with that name, made on first use.</summary>
        public SoundLayer getLayerByName(string name)
        {
            SoundLayer layer = _layers.Find(l => l.Name == name);
            if (layer == null)
            {
                layer = new SoundLayer(name);
                _layers.Add(layer);
            }

            return layer;
        }

        internal AudibleSound StartSound(SoundClip soundClip)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = soundClip.Clip;
            source.volume = soundClip.Layer.Volume;
            if (soundClip.Clip != null)
            {
                source.Play();
            }

            var sound = new AudibleSound(soundClip, source, Time.time);
            _sounds.Add(sound);
            return sound;
        }

        private void Update()
        {
            float now = Time.time;
            foreach (AudibleSound sound in _sounds.ToArray())
            {
                sound.Tick(now);
            }
        }
    }
}
