/*
 * Sets one color on a renderer's object and every sprite renderer below it, with inactive ones
 * included because of the true argument.
 */
using UnityEngine;

public static class SpriteRendererExtension
{
    public static void SetColorWithChildren(this SpriteRenderer sRenderer, Color c)
    {
        SpriteRenderer[] renderersInChildren = sRenderer.gameObject.GetComponentsInChildren<SpriteRenderer>(true);

        foreach (SpriteRenderer renderer in renderersInChildren)
        {
            renderer.color = c;
        }
    }
}
