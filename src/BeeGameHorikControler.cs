/*
 * Treats the eyes as open whenever the closed-eyes head object is inactive.
 */
using UnityEngine;
using EduUtils.Visual;

public class BeeGameHorikControler : MonoBehaviour {

	public GameObject eyesCloseddHead;

	public bool eyesOpen {get{return !eyesCloseddHead.activeSelf;}set{eyesCloseddHead.SetActive(!value);}}
}
