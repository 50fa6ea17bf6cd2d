/*
 * Drops obstacles from just above an orthographic camera's top edge to a fixed world Y, and each
 * is destroyed when its tween ends. A coroutine loop spawns one or two per pass at a random x
 * between -6.5 and 6.5, then waits 5 to 10 seconds. Each obstacle's random visible child reports a
 * player hit only while the game's isRunning is set, after restarting the loop and removing that
 * child.
 */
using System.Collections;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;

public class ObstacleSpawner : AbstractSpawner
{
    [SerializeField] private ObjectSequence prefabToSpawn;
    [SerializeField] private float spawnInterval;
    [SerializeField] private float targetY = -10f; // Distanza entro cui l'oggetto viene rimosso
    [SerializeField] private float moveSpeed = 2f;

    public TirolianMontainRunGame mainScript;
    private float topY = 6f; // Distanza entro cui l'oggetto viene spawnato

    public override void Spawn()
    {
        base.Spawn();
        StartCoroutine(SpawnObstaclesLoop());
    }

    private IEnumerator SpawnObstaclesLoop()
    {
        while (true)
        {
            this.spawnInterval =
                Random.Range(5f, 10f); // Intervallo casuale tra 5 e 10 secondi per il prossimo spawn
            Camera cam = EDUCam.Instance.attachedCamera;

            if (cam.orthographic)
            {
                // One unit above the top edge: camera y 0 and size 5 give 6. With a perspective
                // camera the previous value is kept.
                topY = cam.transform.position.y + cam.orthographicSize + 1f;
            }

            int count = Random.Range(1, 3); // Numero casuale tra 1 e 2 per spawnare più di un oggetto alla volta
            for (int i = 0; i < count; i++)
            {
                float xPos = Random.Range(-6.5f, 6.5f);
                Vector3 spawnPos = new Vector3(xPos, topY, 0);

                ObjectSequence obj = Instantiate(prefabToSpawn, spawnPos, Quaternion.identity);
                obj.setRandomCurrentChildIndex();
                obj.CurrentChild.AddComponent<ColliderEventSystem>().TriggerEntered +=
                    OnTrigger;

                // moveSpeed is the tween duration in seconds, and a random delay of up to one
                // second staggers obstacles spawned together.
                obj.transform.DOMoveY(targetY, this.moveSpeed).SetEase(Ease.Linear).SetDelay(Random.value)
                    .OnComplete(() =>
                    {
                        Destroy(obj.gameObject);
                    });
            }

            yield return new WaitForSeconds(spawnInterval);
        }
    }

    private void OnTrigger(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (!mainScript.isRunning)
                return;
            StopAllCoroutines();
            Spawn();
            Debug.Log("Player hit by rock!");
            Destroy(eventTarget.gameObject);
            OnOnPlayerHit(eventTarget.transform);
        }
    }
}
