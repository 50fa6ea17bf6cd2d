namespace EduUtils.Visual.FadeScreen
{
    /// <summary>
    /// State a FadeScreen reports. VISIBLE, FULLY_VISIBLE and PEAK are one value: the screen is
    /// fully covered. INVISIBLE: the screen is clear.
    /// </summary>
    public enum FadeState
    {
        INVISIBLE = 0,
        VISIBLE = 1,
        FULLY_VISIBLE = VISIBLE,
        PEAK = VISIBLE
    }
}
