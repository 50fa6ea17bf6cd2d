/*
 * Runs a timed round in which bees spawn at random points and are either shot or reach the
 * character's face. Start sets up sounds and randomizers and spawns the first bee, and each AddBee
 * schedules the next one after a random delay. Bee events drive the rest: ShootBee fires a tweened
 * bullet and destroys the bee in a coroutine, while BeeFlightComplete removes the bee and costs a
 * life on a face hit. Update calls die(1) when time runs out, losing the last life calls die(0),
 * and gameEnded stops further spawning.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.GameUtil.RandomizerRules;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class ChaseTheBeeGame : MainGameScript
{
    public LifeHUD lifeHUD;
    public AudioClip bg, goodFX, badFX, buzzFX, fireFX;
    public Transform horikTarget, horikMouthPosition;
    public BeeControler beePrefab;
    public GameObject bulletPrefab;
    public BeeGameHorikControler horik;
    public List<BeeControler> bees = new List<BeeControler>();
    public int minDelay, maxDelay;
    public ParticleSystemCleaner badEffectPrefab, boomEffectPrefab;
    public float bulletSpeed = 0.3f, bulletHitBeeTreshold = 0.3f;
    public float beeToleranceDistance;
    public Transform[] spawnPoints;
    public float gameLengthInSeconds;

    [ReadOnly] public bool gameEnded;
    private float gameStartTime;
    private IEnumerator bulletHitBee;
    private Randomizer spawnRandom, delayRandom;
    private SoundManager sManager;
    private SoundClip badFXClip, buzzFXClip, fireFXClip;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        badFXClip = sManager.addSound(badFX, "SFX");
        buzzFXClip = sManager.addSound(buzzFX, "SFX");
        fireFXClip = sManager.addSound(fireFX, "SFX");
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        gameStartTime = Time.time;
        // The bounds are 0 and Length - 1 because the drawn value indexes spawnPoints directly.
        spawnRandom = new Randomizer(0, spawnPoints.Length - 1);
        delayRandom = Randomizer.CreateRandomizer<SemiRandom>(minDelay, maxDelay);
        AddBee();
    }

    IEnumerator delayedAddBee()
    {
        yield return new WaitForSeconds(delayRandom.getRandom());
        AddBee();
    }

    IEnumerator OpenEyes()
    {
        yield return new WaitForSeconds(0.5f);
        horik.eyesOpen = true;
    }

    void AddBee()
    {
        if (gameEnded)
        {
            return;
        }

        // Resetting the exhausted rule lets spawning continue after every spawn point has been
        // drawn.
        if (!spawnRandom.randomRule.hasNumbersLeft())
        {
            spawnRandom.randomRule.Reset();
        }

        BeeControler bee = Instantiate(beePrefab);
        bee.transform.position = spawnPoints[spawnRandom.getRandom()].position;
        bee.BeeFlightComplete += beeDone;
        bee.ShootBee += bee_ShootTriggered;
        bees.Add(bee);

        // Another bee is scheduled only while more than six seconds remain. With
        // gameLengthInSeconds 60 started at time 0, a bee added at time 55 leaves 5 seconds and
        // stops the chain.
        if (gameStartTime + gameLengthInSeconds - Time.time > 6f)
        {
            StartCoroutine(delayedAddBee());
        }
        else
        {
            Debug.Log("Will add no more bees!");
        }
    }

    private void bee_ShootTriggered(BeeControler targetBee)
    {
        // The character's eyes close on each shot, and OpenEyes reopens them half a second later.
        horik.eyesOpen = false;
        StartCoroutine(OpenEyes());
        sManager.Play(fireFXClip);
        targetBee.isAlive = false;
        var bullet = Instantiate(bulletPrefab, horikMouthPosition.position, Quaternion.identity);
        bullet.transform.DOMove(targetBee.transform.position, bulletSpeed).SetEase(Ease.Linear);
        bulletHitBee = BulletHitBee(targetBee, bullet);
        StartCoroutine(bulletHitBee);
    }

    IEnumerator BulletHitBee(BeeControler targetBee, GameObject bullet)
    {
        // The bee is destroyed this long after firing, before the bullet tween ends. With the
        // defaults 0.3 and 0.3 the wait is zero seconds, and the bullet is destroyed mid-flight.
        yield return new WaitForSeconds(bulletSpeed - bulletHitBeeTreshold);
        if (bees.Contains(targetBee))
        {
            bees.Remove(targetBee);
        }

        targetBee.DestroyBee();
        Instantiate(boomEffectPrefab, targetBee.transform.position, Quaternion.identity);
        sManager.Play(buzzFXClip);
        Destroy(bullet);
    }

    void beeDone(BeeControler targetBee, bool hitFace)
    {
        // A bee that finishes its flight always leaves the list and the scene; only a face hit
        // costs a life.
        bees.Remove(targetBee);
        var position = targetBee.transform.position;
        Destroy(targetBee.gameObject);
        if (hitFace)
        {
            // A positive result means lives remain, so the hit is only signalled; at zero the
            // round ends with die(0).
            if (lifeHUD.decreaseLifes() > 0)
            {
                Debug.Log("bad hit!");
                sManager.Play(badFXClip);
                Instantiate(badEffectPrefab, position, Quaternion.identity);
            }
            else
            {
                gameEnded = true;
                die(0);
            }
        }
    }
    

    void Update()
    {
        if (!gameEnded && Time.time >= gameStartTime + gameLengthInSeconds)
        {
            gameEnded = true;
            Debug.Log("End game good!");
            die(1);
            // After die(1), every bee still flying is stopped and destroyed, and the list is
            // replaced with an empty one.
            foreach (var b in bees)
            {
                b.stopAllAnim();
                Destroy(b.gameObject);
            }

            bees = new List<BeeControler>();
        }
    }

    void CheckForBeesArroundHead()
    {
        bool hasCloseBees = bees.Any(bee => Vector3.Distance(bee.transform.position, horikTarget.position) < beeToleranceDistance);
        horik.eyesOpen = !hasCloseBees; // Close eyes if any bee is close enough
    }
}
