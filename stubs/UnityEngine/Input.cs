// Stand-in for Unity's Input and KeyCode, driven by UnityStandIn.Engine; written for this project,
// not Unity's code.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Only these nine keys exist here, whereas Unity's KeyCode has many more; the values of the
    /// keys that are defined are the same as Unity's.
    /// </summary>
    public enum KeyCode
    {
        Space = 32,
        A = 97, D = 100, S = 115, W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Input
    {
        /// <summary>Pointer position in screen pixels (z = 0).</summary>
        public static Vector3 mousePosition => InputState.mousePosition;

        public static bool GetMouseButtonDown(int button) => InputState.buttonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => InputState.buttonsUp.Contains(button);

        public static bool GetKey(KeyCode key) => InputState.Held((int)key);
        public static bool GetKeyDown(KeyCode key) => InputState.keysDown.Contains((int)key);
        public static bool GetKeyUp(KeyCode key) => InputState.keysUp.Contains((int)key);

        /// <summary>"Horizontal" (arrows, A/D) and "Vertical" (arrows, W/S): -1, 0 or 1.</summary>
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical":
                    return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
                default:
                    throw new System.ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        /// <summary>Same as GetAxisRaw (no smoothing).</summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        static float Axis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;
    }
}

namespace UnityStandIn
{
    using UnityEngine;

    /// <summary>Input set by the driver; press/release edges become visible for one frame.</summary>
    internal static class InputState
    {
        internal static Vector3 mousePosition;
        internal static readonly HashSet<int> buttons = new HashSet<int>();
        internal static readonly HashSet<int> keys = new HashSet<int>();
        internal static readonly HashSet<int> buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        internal static readonly HashSet<int> keysDown = new HashSet<int>(), keysUp = new HashSet<int>();
        // Edges since the last frame began; a press and release between two frames still counts.
        static readonly HashSet<int> newButtonsDown = new HashSet<int>(), newButtonsUp = new HashSet<int>();
        static readonly HashSet<int> newKeysDown = new HashSet<int>(), newKeysUp = new HashSet<int>();
        // Held for this frame: pressed now, or pressed and released since the last frame.
        static readonly HashSet<int> heldKeys = new HashSet<int>();

        internal static void Clear()
        {
            mousePosition = Vector3.zero;
            foreach (HashSet<int> s in new[] { buttons, keys, buttonsDown, buttonsUp, keysDown, keysUp, newButtonsDown, newButtonsUp, newKeysDown, newKeysUp, heldKeys })
                s.Clear();
        }

        internal static void SetButton(int button, bool down) => Set(buttons, newButtonsDown, newButtonsUp, button, down);
        internal static void SetKey(KeyCode key, bool down) => Set(keys, newKeysDown, newKeysUp, (int)key, down);

        static void Set(HashSet<int> state, HashSet<int> downs, HashSet<int> ups, int id, bool down)
        {
            if (state.Contains(id) == down) return;
            if (down) { state.Add(id); downs.Add(id); }
            else { state.Remove(id); ups.Add(id); }
        }

        internal static bool Held(int id) => keys.Contains(id) || heldKeys.Contains(id);

        internal static void BeginFrame()
        {
            Move(newButtonsDown, buttonsDown);
            Move(newButtonsUp, buttonsUp);
            Move(newKeysDown, keysDown);
            Move(newKeysUp, keysUp);
            heldKeys.Clear();
            heldKeys.UnionWith(keysDown);
        }

        static void Move(HashSet<int> from, HashSet<int> to)
        {
            to.Clear();
            to.UnionWith(from);
            from.Clear();
        }
    }
}
