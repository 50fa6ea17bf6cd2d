/*
 * At Start, takes the shown child index of its ObjectSequence as its salad ingredient.
 */
using UnityEngine;
using EduUtils.Visual;

public class TableIngredient : AbstractIngredient {
	private ObjectSequence sequence;
	// Use this for initialization
	void Start () {
		sequence = GetComponent<ObjectSequence> ();
		this.Ingredient = (SaladElement)sequence.CurrentChildIndex;
	}
}
