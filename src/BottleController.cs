/*
 * Stores the grid cell indices under which GatherBottles parents this bottle.
 */
using UnityEngine;
using EduUtils.Visual;

public class BottleController : MonoBehaviour
{
    public int xCoord;
    public int yCoord;
}
