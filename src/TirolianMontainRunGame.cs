/*
 * Runs a descent down a chain of ropes while spawners throw hazards at the rider. Start shows the
 * rider on the first rope and starts every spawner. Each click while idle starts the current
 * rope's descent and sets isRunning, and spawners only count hits while it is set. When a rope
 * finishes, the rider moves to the next rope and waits for another click. Finishing the last rope
 * calls StopSpawn on every spawner and ends the game with die(1).
 */
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class TirolianMontainRunGame : MainGameScript
{
    [SerializeField] private LifeHUD lifeHUD;
    [SerializeField] private AudioClip goodSFX;
    [SerializeField] private AudioClip badSFX;
    [SerializeField] private AudioClip downSFX;
    [SerializeField] private ParticleSystemCleaner poofFX;
    [SerializeField] private TirolianRope[] paths;
    [SerializeField] private FollowerCam cam;
    [SerializeField] private AbstractSpawner[] spawners;
    private int currentPathIndex = 0;

    public bool isRunning;
    SoundManager _soundManager;

    SoundClip _goodSFX;
    SoundClip _badSFX;
    SoundClip _downSFX;


    /// <summary>
    /// Passed to TirolianRope.DoPath as the tween duration in seconds.
    /// </summary>
    [SerializeField] private float descentSpeed = 1.5f;

    /// <summary>
    /// The camera target is set in Awake so the camera has it before any Start runs. Start sets it
    /// again once ShowPlayer has found the first rope's end point.
    /// </summary>
    private void Awake()
    {
        cam.target = paths[0].endPoint;
    }

    void Start()
    {
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();

        _goodSFX = _soundManager.addSound(goodSFX, "SFX");
        _badSFX = _soundManager.addSound(badSFX, "SFX");
        _downSFX = _soundManager.addSound(downSFX, "SFX");

        if (paths.Length == 0)
        {
            Debug.LogError("Paths or player is not set.");
        }

        paths[0].ShowPlayer();
        cam.target = paths[0].endPoint;

        foreach (AbstractSpawner spawner in spawners)
        {
            spawner.Spawn();
            spawner.OnPlayerHit += PlayerHit;
        }
    }

    private void PlayerHit(Transform target)
    {
        if (this.gameIsDead)
        {
            return;
        }

        // decreaseLifes returns the remaining lives. The hit that empties them ends the game with
        // die(0) and skips the poof and the sound.
        if (lifeHUD.decreaseLifes() <= 0)
        {
            Debug.Log("END GAME BAD!");
            this.die(0);
            return;
        }

        Instantiate(this.poofFX, target.position, Quaternion.identity);
        _badSFX.Play();
    }

    private void StartNextPath()
    {
        if (currentPathIndex >= paths.Length)
        {
            Debug.Log("All paths completed.");
            return;
        }

        isRunning = true;
        
        TirolianRope path = paths[currentPathIndex];
        path.OnPathComplete += OnPathComplete;
        path.DoPath(descentSpeed);
        cam.target = path.endPoint;
        
        _downSFX.Play();
    }

    private void OnPathComplete()
    {
        Debug.Log($"Path {currentPathIndex + 1} completed.");

        // Example: with three ropes, completing index 2 meets 2 >= 2 and finishes the game, while
        // earlier indexes advance to the next rope.
        if (currentPathIndex >= paths.Length - 1)
        {
            Debug.Log("All paths completed.");
            foreach (AbstractSpawner spawner in spawners)
            {
                spawner.StopSpawn();
            }
            this.die(1);
            return;
        }

        currentPathIndex++;

        // Clearing isRunning lets Update accept the next click and makes spawners ignore hits
        // until then.
        isRunning = false;
        paths[currentPathIndex].ShowPlayer();
        paths[currentPathIndex - 1].HidePlayer();
    }

    private void Update()
    {
        if (this.isRunning)
        {
            return;
        }
        
        if (Input.GetMouseButtonDown(0)) // Click to start the next path
        {
            this.StartNextPath();
        }
    }
}
