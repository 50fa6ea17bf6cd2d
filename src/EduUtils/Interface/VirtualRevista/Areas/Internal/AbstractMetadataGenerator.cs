using UnityEngine;

namespace EduUtils.Interface.VirtualRevista.Areas.Internal
{
    /// <summary>
    /// Asset that names the areas drawn on the book's pages: Generate gives the metadata string of
    /// an area from the left page's number and the area's index on its page.
    /// </summary>
    public abstract class AbstractMetadataGenerator : ScriptableObject
    {
        public abstract string Generate(DrawnArea area, int leftPageNumber, int indexOnPage);

        /// <summary>Forgets any state kept between calls to Generate.</summary>
        public abstract void Reset();
    }
}
