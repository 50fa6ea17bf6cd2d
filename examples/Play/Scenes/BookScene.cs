using EduUtils.Interface.VirtualRevista.Areas.Internal;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// What the book viewer does with an open double page (left page 4): a clickable area for each
    /// drawn area, named by the metadata generator, with its events logged; and the services init.
    /// </summary>
    public static class BookScene
    {
        private const int LeftPageNumber = 4;

        public static void Build()
        {
            Kit.Camera();
            Kit.Add<UGSInit>(Kit.Obj("UGSInit")).UGSInitComplete += ok => Debug.Log("UGSInitComplete(" + ok + ")");
            VirtualBookMetadataGenerator generator = ScriptableObject.CreateInstance<VirtualBookMetadataGenerator>();
            AddPage(generator, PageSide.LEFT, -7, true);
            AddPage(generator, PageSide.RIGHT, 2, false);
        }

        // Two areas a page; the second area on the right page does not capture events.
        private static void AddPage(AbstractMetadataGenerator generator, PageSide side, float x, bool captureSecond)
        {
            DrawnArea area = new DrawnArea { Side = side };
            for (int index = 0; index < 2; index++)
            {
                string metadata = generator.Generate(area, LeftPageNumber, index);
                ClickablePageArea page = Kit.Obj("area " + metadata).AddComponent<ClickablePageArea>();
                page.InitArea(new Rect(x, 1 - index * 3, 3, 2), metadata);
                page.CaptureEvents = index == 0 || captureSecond;
                string hovered = null;
                page.OnAreaClick += m => Debug.Log("click " + m);
                page.OnAreaOver += m =>
                {
                    if (hovered != m) Debug.Log("hover " + m);
                    hovered = m;
                };
                page.OnAreaExit += () =>
                {
                    Debug.Log("exit " + hovered);
                    hovered = null;
                };
            }
        }
    }
}
