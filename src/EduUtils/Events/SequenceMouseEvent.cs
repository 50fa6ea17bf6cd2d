using EduUtils.Visual;

namespace EduUtils.Events
{
    /// <summary>
    /// Mouse events carrying the ObjectSequence that was pressed or clicked.
    /// </summary>
    public class SequenceMouseEvent : GenericMouseEvent<ObjectSequence>
    {
    }
}
