/*
 * Sits on obstacles and pickups and forwards trigger hits from objects named horik. Objects named
 * turture call hitIce and stop the runner, and Toon Fire objects call hitFire.
 */
using System;
using UnityEngine;

public class JepuCollAndAnim : MonoBehaviour
{
    public JepuRuning mainReference;
    void OnTriggerEnter2D(Collider2D other) {

        if (this.gameObject.name.Contains("turture") && other.gameObject.name.Contains("horik")) {
            Debug.Log(gameObject.name);
            mainReference.hitIce(this.gameObject);
            mainReference.stopped = true;
        }
        if (this.gameObject.name.Contains("Toon Fire") && other.gameObject.name.Contains("horik")) {
            Debug.Log(gameObject.name);
            mainReference.hitFire(this.gameObject);
        }


    }
}
