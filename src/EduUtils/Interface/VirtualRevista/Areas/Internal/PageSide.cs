namespace EduUtils.Interface.VirtualRevista.Areas.Internal
{
    /// <summary>Which page of an open double page an area is drawn on.</summary>
    public enum PageSide
    {
        LEFT,
        RIGHT
    }
}
