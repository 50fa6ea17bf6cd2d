/*
 * Builds an area's metadata as its page and one-based position. A right-side area takes the page
 * after the left, so left page 4, right side and index 0 give "5_1".
 */
using EduUtils.Interface.VirtualRevista.Areas.Internal;
using UnityEngine;

[CreateAssetMenu(fileName = "VirutalBookMetadadaGenerator", menuName = "ScriptableObjects/VirtualBookMetadataGenerator", order = 1)]
public class VirtualBookMetadataGenerator : AbstractMetadataGenerator
{
    public override string Generate(DrawnArea area, int leftPageNumber, int indexOnPage)
    {
        int pageNumber = area.Side == PageSide.LEFT ? leftPageNumber : leftPageNumber + 1;
        return $"{pageNumber}_{indexOnPage + 1}";
    }

    public override void Reset() { }
}
