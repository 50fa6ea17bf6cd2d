using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Input
{
    /// <summary>
    /// Watches the keys it was given and raises KeyBoardEvent for them each frame. A mapped key
    /// (addMap) is reported as the key it maps to, so A can act as LeftArrow.
    /// </summary>
    public class KeyboardEventSystem : MonoBehaviour
    {
        public delegate void KeyboardEventDelegate(KeyboardEventType keyboardEventType, KeyCode keyCode);

        public event KeyboardEventDelegate KeyBoardEvent;

        private static KeyboardEventSystem _instance;

        private readonly List<KeyCode> _keys = new List<KeyCode>();
        private readonly List<KeyValuePair<KeyCode, KeyCode>> _maps = new List<KeyValuePair<KeyCode, KeyCode>>();

        /// <summary>The scene's keyboard watcher, created on its own GameObject when first needed.</summary>
        public static KeyboardEventSystem getInstance()
        {
            if (_instance == null)
            {
                _instance = new GameObject("KeyboardEventSystem").AddComponent<KeyboardEventSystem>();
            }

            return _instance;
        }

        /// <summary>Starts reporting this key.</summary>
        public void addKey(KeyCode key)
        {
            if (!_keys.Contains(key))
            {
                _keys.Add(key);
            }
        }

        /// <summary>Reports the key <paramref name="from"/> as if it were <paramref name="to"/>.</summary>
        public void addMap(KeyCode from, KeyCode to)
        {
            _maps.Add(new KeyValuePair<KeyCode, KeyCode>(from, to));
        }

        private void Update()
        {
            foreach (KeyCode key in _keys.ToArray())
            {
                Report(key, key);
            }

            foreach (KeyValuePair<KeyCode, KeyCode> map in _maps.ToArray())
            {
                Report(map.Key, map.Value);
            }
        }

        private void Report(KeyCode physicalKey, KeyCode reportedKey)
        {
            if (UnityEngine.Input.GetKeyDown(physicalKey))
            {
                KeyBoardEvent?.Invoke(KeyboardEventType.DOWN, reportedKey);
            }
            else if (UnityEngine.Input.GetKey(physicalKey))
            {
                KeyBoardEvent?.Invoke(KeyboardEventType.PRESSED, reportedKey);
            }

            if (UnityEngine.Input.GetKeyUp(physicalKey))
            {
                KeyBoardEvent?.Invoke(KeyboardEventType.UP, reportedKey);
            }
        }
    }
}
