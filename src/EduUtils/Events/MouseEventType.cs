namespace EduUtils.Events
{
    /// <summary>
    /// What the pointer did to an object. Several names mean the same event, so every spelling
    /// used by the games compares equal.
    /// </summary>
    public enum MouseEventType
    {
        /// <summary>The button went down over the object.</summary>
        DOWN = 0,
        ON_DOWN = DOWN,
        MOUSE_DOWN = DOWN,
        MouseDown = DOWN,

        /// <summary>The button went down and came up again over the same object.</summary>
        CLICK = 1,
        CLICKED = CLICK,

        /// <summary>The pointer came onto the object (needs captureMouseMouveEvents).</summary>
        ENTER = 2,

        /// <summary>The pointer stays on the object, once a frame (needs captureMouseMouveEvents).</summary>
        OVER = 3,

        /// <summary>The pointer left the object (needs captureMouseMouveEvents).</summary>
        EXIT = 4
    }
}
