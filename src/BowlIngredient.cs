/*
 * Fades the sprite renderer to full opacity over half a second.
 */
using DG.Tweening;
using UnityEngine;

public class BowlIngredient : AbstractIngredient
{
    public void Show()
    {
        GetComponent<SpriteRenderer>().DOFade(1, 0.5f);
    }
}
