/*
 * Collects a flower's petals and launches them one at a time. Initialize must run before Petals is
 * read, since it fills the list from this object's direct children. ShootPetal, run as a
 * coroutine, shakes a petal, launches it toward the position of its first child, then raises
 * OnPetalShotComplete after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using EduUtils.Visual;

public class PetalController : MonoBehaviour
{
	
    public List<GameObject> Petals { get; private set; } = new List<GameObject>();
	
    [SerializeField] private float shakeAmount = 10;
    [SerializeField] private float shotVelocity = 5;
    
    public event UnityAction<GameObject> OnPetalShotComplete;

    public void Initialize()
    {
        Petals.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            Petals.Add(transform.GetChild(i).gameObject);
        }
    }

	
    public IEnumerator ShootPetal(GameObject petal, float shakeDuration)
    {
        if (petal == null)
        {
            Debug.LogWarning("Attempted to shoot a null petal.");
            yield break;
        }

        Debug.Log("Shooting petal: " + petal.name);

        // Use DoTween to shake the petal.
        petal.transform.DOShakeRotation(shakeDuration, new Vector3(0, 0, shakeAmount), 10, 90, true)
             .SetEase(Ease.Linear);

        // Wait for the shaking to finish.
        yield return new WaitForSeconds(shakeDuration);

        // Determine the target position using the child at index 0.
        if (petal.transform.childCount == 0)
        {
            Debug.LogWarning("Petal '" + petal.name + "' has no child to define a target.");
        }
        else
        {
            Vector3 targetPosition = petal.transform.GetChild(0).position;
            Geom.launchObj(petal, petal.transform.position, targetPosition, shotVelocity);
        }
		
        yield return new WaitForSeconds(0.5f);
		
        // Raised even when the petal had no child to aim at, so listeners get a callback for every
        // non-null petal.
        OnPetalShotComplete?.Invoke(petal);
    }
}
