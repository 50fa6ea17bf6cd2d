/// <summary>
/// Juice colours; the names are the prefixes of the juice pieces' names.
/// </summary>
public enum TargetColor
{
    Red,
    Green,
    Yellow,
    Orange,
    Purple
}
