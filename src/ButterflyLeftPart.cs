/*
 * Tags a left butterfly sprite with the pencil color it requires.
 */
using UnityEngine;

public class ButterflyLeftPart: MonoBehaviour {
    
    public ButterflyLevelTwo.ColorPencilType colorPencilType;
}
