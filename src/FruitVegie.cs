/*
 * Tags a scene object with its ingredient target type.
 */
using DG.Tweening;
using UnityEngine;

public class FruitVegie : MonoBehaviour
{

   public TargetType targetType;
}
