/*
 * Calls backToWalk when this collider touches anything not named horik, ending a jump.
 */
using UnityEngine;

public class JumpDetect : MonoBehaviour
{
    public JepuRuning reference;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (!other.gameObject.name.Contains("horik")) {
            reference.backToWalk();
        }
    }


}
