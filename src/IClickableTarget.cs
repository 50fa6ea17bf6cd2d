/// <summary>
/// Something the player clicks in the juice game; a round locks them all while it plays.
/// </summary>
public interface IClickableTarget
{
    void LockEvent(bool locked);
}
