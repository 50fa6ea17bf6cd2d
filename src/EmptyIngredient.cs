/*
 * Swaps the SpriteRenderer's sprite for the assigned one when SetSprite is called, and logs a
 * warning if either is missing.
 */
using UnityEngine;

public class EmptyIngredient : AbstractIngredient
{
    public Sprite sprite; 

    public void SetSprite()
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer && sprite)
            spriteRenderer.sprite = sprite;
        else
            Debug.LogWarning("SpriteRenderer or sprite is not set for " + gameObject.name);
    }
}
