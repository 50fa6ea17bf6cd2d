using System;

namespace EduUtils.Interface.VirtualRevista.Areas.Internal
{
    /// <summary>An area drawn on a page of the virtual book.</summary>
    [Serializable]
    public class DrawnArea
    {
        /// <summary>The page the area is on.</summary>
        public PageSide Side;
    }
}
