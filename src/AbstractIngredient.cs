/*
 * Base component for ingredients that carries a public SaladElement field.
 */
using UnityEngine;
using DG.Tweening;

public abstract class AbstractIngredient : MonoBehaviour
{
    public SaladElement Ingredient;
}
