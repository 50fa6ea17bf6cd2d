/*
 * Raises AnimDone with its own GameObject when dispatchAnimDoneEvent is called and someone is
 * subscribed.
 */
using UnityEngine;

public class ExplosionEvent : MonoBehaviour {
    public delegate void GameObjectDelegate(GameObject target);
    
	public event GameObjectDelegate AnimDone;
    
	public void dispatchAnimDoneEvent() {
        if (AnimDone != null) {
            AnimDone(this.gameObject);
        }
	}

}
