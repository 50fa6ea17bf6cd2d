namespace EduUtils.Input
{
    /// <summary>
    /// DOWN: the key went down this frame; PRESSED: it is still held on a later frame; UP: it was
    /// released this frame.
    /// </summary>
    public enum KeyboardEventType
    {
        DOWN,
        PRESSED,
        UP
    }
}
