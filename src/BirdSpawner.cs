/*
 * Flies birds horizontally across an orthographic camera view, and each bird is destroyed when its
 * tween ends. A coroutine loop spawns one bird, then waits 5 to 10 seconds. The bird's randomly
 * chosen visible child gets a trigger listener. When that child touches the player while the
 * game's isRunning is set, the loop restarts, the child is removed and the hit is reported.
 */
using System.Collections;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;

public class BirdSpawner : AbstractSpawner
{
    public float spawnInterval = 3f;
    public float moveDuration = 5f;
    public float xOffset = 2f;
    public float verticalOffset = 2.5f;

    public TirolianMontainRunGame mainScript;

    private float leftX;
    private float rightX;
    
    public ObjectSequence birdPrefab;

    public override void Spawn()
    {
        base.Spawn();
        StartCoroutine(SpawnBirdsLoop());
    }

    public override void StopSpawn()
    {
        base.StopSpawn();
        StopAllCoroutines();
    }

    private IEnumerator SpawnBirdsLoop()
    {
        while (true)
        {
            // Overwrites the inspector value on every pass, so the wait is always between 5 and 10
            // seconds.
            spawnInterval = Random.Range(5f, 10f); // Randomize spawn interval
            Camera cam = EDUCam.Instance.attachedCamera;
            if (cam.orthographic)
            {
                float camHalfWidth = cam.orthographicSize * cam.aspect;
                float camY = cam.transform.position.y;

                // Example: orthographicSize 5, aspect 16/9 and xOffset 2 give a half width of
                // about 8.89, so with the camera at x 0 birds start and end near -10.89 and 10.89,
                // just outside the view.
                leftX = cam.transform.position.x - camHalfWidth - xOffset;
                rightX = cam.transform.position.x + camHalfWidth + xOffset;

                float yPos = Random.Range(camY - verticalOffset, camY);
                bool fromLeft = Random.value < 0.5f;

                float startX = fromLeft ? leftX : rightX;
                float endX = fromLeft ? rightX : leftX;

                Vector3 startPos = new Vector3(startX, yPos, 0);

                ObjectSequence bird = Instantiate(birdPrefab, startPos, Quaternion.Euler(0, fromLeft ? 0 : 180, 0));
                bird.setRandomCurrentChildIndex();
                bird.CurrentChild
                    .AddComponent<ColliderEventSystem>().TriggerEntered +=
                    OnTrigger;

                bird.transform.DOMoveX(endX, moveDuration).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Destroy(bird.gameObject);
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

            // Restarting the loop runs another spawn pass at once and resets the wait.
            StopAllCoroutines();
            Spawn();
            Debug.Log("Player hit by bird!");
            Destroy(eventTarget.gameObject);
            OnOnPlayerHit(eventTarget.transform);
        }
    }
}
