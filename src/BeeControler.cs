/*
 * Flies a bee in a straight line to the position of the HorikTarget object, with the flight time
 * taken from the distance, and raises BeeFlightComplete with true when it arrives. While isAlive
 * is set, a left click inside colliderObject raises ShootBee. Listeners decide what happens next,
 * and DestroyBee stops the flight before removing the object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using EduUtils.Common;
using EduUtils.Visual;

public class BeeControler : MonoBehaviour {

	public bool isAlive = true;
	public Collider2D colliderObject;
	public event UnityAction<BeeControler, bool> BeeFlightComplete;
	public event UnityAction<BeeControler> ShootBee;
	private Vector3 target;
	public float flyDuration;
	private TimeCalculator tCalc;
	// Use this for initialization
	void Start () {
		tCalc = new TimeCalculator (9f, 4f);
		target = GameObject.Find ("HorikTarget").transform.position;

		// Mirrors the bee vertically when it starts to the right of the target, before it is
		// turned toward it.
		if (this.transform.position.x > target.x) {
			this.transform.localScale = new Vector3(1f, -1f, 1f);
		}
		transform.LookAt2D (target);
		transform.DOMove (target, tCalc.calcTime(this.transform.position, target))
			.SetEase (Ease.Linear).OnComplete(beeAtFace);
	}
	
	// Update is called once per frame
	void Update () {
		if (!isAlive) {
			return;
		}
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 mousePos = EDUCam.Instance.attachedCamera.ScreenToWorldPoint (Input.mousePosition);
			mousePos.z = 0f;
			if(colliderObject.OverlapPoint ((Vector2)mousePos))
			{
				if(ShootBee != null)
				{
					ShootBee(this);
				}
			}
		}
	}

	public void stopAllAnim()
	{
		this.transform.DOKill ();
	}
	public void DestroyBee () {
		this.stopAllAnim ();
		Destroy (this.gameObject);
	}
	void beeAtFace()
	{
		if (BeeFlightComplete != null) {
			BeeFlightComplete (this, true);
		}
	}
}
