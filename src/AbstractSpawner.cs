/*
 * Base for hazard spawners; subclasses raise OnPlayerHit through OnOnPlayerHit, and the game
 * drives Spawn and StopSpawn.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class AbstractSpawner : MonoBehaviour
{
    public virtual event UnityAction<Transform> OnPlayerHit;

    public virtual void Spawn()
    {
    }

    public virtual void StopSpawn()
    {
    }

    public virtual void OnOnPlayerHit(Transform target)
    {
        this.OnPlayerHit?.Invoke(target);
    }
}
