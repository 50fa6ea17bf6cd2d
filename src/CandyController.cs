/*
 * Holds a candy's grid row (xCoord) and column (yCoord) for ReduceCandies.
 */
using UnityEngine;
using DG.Tweening;

public class CandyController : MonoBehaviour {

	public int xCoord;
	public int yCoord;
	
}
