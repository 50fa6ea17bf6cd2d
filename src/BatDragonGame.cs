/*
 * Runs a side-scrolling survival round: a dragon controller flies for a set duration while
 * obstacles spawn at the screen's top or bottom edge on a fixed interval. Start must run first,
 * because it registers the sound clips, derives the spawn heights from the camera and wires the
 * dragon's hit, wave and flight-end events. Each hit costs one life and calls die(0) when no lives
 * remain. Reaching the end of the flight plays the finish sound and calls die(1).
 */
using System.Collections;
using EduUtils.Common;
using EduUtils.Data;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;

public class BatDragonGame : MainGameScript
{
	
    [SerializeField] private LifeHUD lifeHUD;
    [SerializeField] private AudioClip hitSFX;
    [SerializeField] private AudioClip finishSFX;
    [SerializeField] private AudioClip waveSpawnSFX;
    [SerializeField] private ParticleSystemCleaner hiTEffectCleaner;
    [SerializeField] private DragonController dragonController;
    [SerializeField] private float dragonFlyDuration = 60f;
	
    [Header("Obstacle Prefab")]
    [SerializeField] private GameObject obstaclePrefab;
    
    [Header("Spawning Settings")]
    [SerializeField] private float spawnInterval = 2f;
    [SerializeField] private float spawnX = 11f;
    [SerializeField] private float verticalOffset = 0.1f;
	
    /// <summary>
    /// Spawn heights, taken from the camera's visible top and bottom edges and pulled inward by
    /// verticalOffset.
    /// </summary>
    private float topY, bottomY;
	
    private SoundManager _soundManager;
    private SoundClip _hitSFXClip;
    private SoundClip _finishSFXClip;
    private SoundClip _waveSpawnSFXClip;
	
    void Start()
    {
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();
        _hitSFXClip = _soundManager.addSound(hitSFX, "SFX");
        _finishSFXClip = _soundManager.addSound(finishSFX, "SFX");
        _waveSpawnSFXClip = _soundManager.addSound(waveSpawnSFX, "SFX");
        
        var cam = EDUCam.Instance.attachedCamera;
        // For an orthographic camera at y 0 with size 5 and offset 0.1, topY is 4.9 and bottomY is
        // -4.9.
        topY = cam.transform.position.y + cam.orthographicSize - verticalOffset;
        bottomY = cam.transform.position.y - cam.orthographicSize + verticalOffset;

        // Initialize the dragon with your fly duration.
        dragonController.InitDragon(dragonFlyDuration);

        // Subscribe to the dragon's events
        dragonController.OnHit += () => { OnDragonHit(); };
        dragonController.OnWaveSpawned += () => { _waveSpawnSFXClip.Play();};
        dragonController.OnDragonFlyEnd += () => {
            _finishSFXClip.Play();
            Debug.Log("END GAME GOOD!");
            die(1);
        };

        // Start spawn routine.
        StartCoroutine(SpawnRoutine());
    }

    void OnDragonHit()
    {
        // Ignores hits that arrive after the game has ended, so no extra sound, effect or life is
        // spent.
        if (gameIsDead) return;
	    
        _hitSFXClip.Play();
        Instantiate(hiTEffectCleaner, dragonController.transform.position, Quaternion.identity);
	    
        int lifes = lifeHUD.decreaseLifes();
        if (lifes <= 0)
        {
            Debug.Log("End game bad!");
            die(0);
        }
    }

    IEnumerator SpawnRoutine()
    {
        // Loops for as long as the coroutine runs; the first obstacle appears at once and each
        // later one after spawnInterval seconds.
        while (true)
        {
            SpawnObstacle();
            yield return new WaitForSeconds(spawnInterval);
        }
    }

    void SpawnObstacle()
    {
        // Randomly choose top or bottom.
        bool top = Random.value > 0.5f;
        float y = top ? topY : bottomY;
        Vector3 spawnPos = new Vector3(spawnX, y, 0);
        GameObject obstacleGO = Instantiate(obstaclePrefab, spawnPos, Quaternion.identity);

        // For top obstacles, flip them vertically.
        if (top)
        {
            Vector3 scale = obstacleGO.transform.localScale;
            // Negating only the y scale mirrors the obstacle about the horizontal axis and keeps
            // its x and z scale.
            scale.y *= -1;
            obstacleGO.transform.localScale = scale;
        }
    }
}
