/*
 * Runs a catch game in which petals are shot one at a time from a spawned flower, and the player
 * catches them with the mouse-driven bag. Start sets up sound and the bag's trigger listener,
 * spawns the first flower, then sizes the progress-bar step. Each petal ends either in OnBagHit,
 * which stops the shot and fills the bar, or in OnPetalMissed, which costs a life. Both then call
 * ShootRandomPetal. After totalPetalsToAsk flowers are emptied, the bag animates to the centre,
 * and die(1) follows the end effect.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class FlowerPetalGame : MainGameScript
{
    [SerializeField] private PetalController petalPrefab;
    [SerializeField] private LifeHUD lifeHUD;
    [SerializeField] private AudioClip correctSFX;
    [SerializeField] private AudioClip incorrectSFX;
    [SerializeField] private float petalRotationDuration = 3f;
    [SerializeField] private BagController bagController = null;
    [SerializeField] private GameObject bagHitEffectPrefab;
    [SerializeField] private ParticleSystemCleaner endGameEffectPrefab;
    [SerializeField] private int totalPetalsToAsk = 3;
    [SerializeField] private Transform progressBar;

    private int petalsAsked;
    private Coroutine currentShootRoutine;
    private SoundManager soundManager;
    private SoundClip correctSoundClip;
    private SoundClip incorrectSoundClip;
    private PetalController currentPetalController;
    private Randomizer petalRandomizer;

    private float progressBarIncreaseRate;

    void Start()
    {
        InitializeAudio();
        AddBagHitDetection();
        SpawnNextPetal();
        // This runs after SpawnNextPetal because it reads currentPetalController. With 3 flowers
        // of 5 petals, nrOfAllPetals is 15, and each catch widens the bar by 1/15.
        int nrOfAllPetals = totalPetalsToAsk * currentPetalController.Petals.Count; 
        Debug.Log("nrOfAllPetals: " + nrOfAllPetals);
        progressBarIncreaseRate = 1f / nrOfAllPetals;
        progressBar.localScale = new Vector3(0f, 1, 1);
    }

    void InitializeAudio()
    {
        SoundManager.reset();
        soundManager = SoundManager.getInstance();
        correctSoundClip = soundManager.addSound(correctSFX, "SFX");
        incorrectSoundClip = soundManager.addSound(incorrectSFX, "SFX");
    }

    void AddBagHitDetection()
    {
        bagController.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += OnBagHit;
    }

    void SpawnNextPetal()
    {
        if (currentPetalController)
        {
            // The old flower's event is unsubscribed before it is destroyed, so it can no longer
            // reach OnPetalMissed.
            currentPetalController.OnPetalShotComplete -= OnPetalMissed;
            Destroy(currentPetalController.gameObject);
        }

        currentPetalController = Instantiate(petalPrefab);
        currentPetalController.Initialize();
        currentPetalController.OnPetalShotComplete += OnPetalMissed;
        // Each flower gets a fresh randomizer over petal indices 0 to Count - 1; petalsAsked
        // counts flowers, not petals.
        petalRandomizer = new Randomizer(0, currentPetalController.Petals.Count - 1);
        petalsAsked++;
        ShootRandomPetal();
    }

    void ShootRandomPetal()
    {
        if (petalRandomizer.randomRule.hasNumbersLeft())
        {
            Debug.Log("Shooting a random petal.");
            int randomIndex = petalRandomizer.getRandom();
            GameObject randomPetal = currentPetalController.Petals[randomIndex];
            currentShootRoutine = StartCoroutine(currentPetalController.ShootPetal(randomPetal, petalRotationDuration));
        }
        else
        {
            // Reached once the current flower has no numbers left. With totalPetalsToAsk 3, the
            // third flower's exhaustion ends the game, and earlier flowers are replaced after half
            // a second.
            if (petalsAsked >= totalPetalsToAsk)
            {
                EndGameSequence();
            }
            else
            {
                Invoke(nameof(SpawnNextPetal), .5f);
            }
        }
    }

    void OnPetalMissed(GameObject missedPetal)
    {
        if (lifeHUD.decreaseLifes() > 0)
        {
            Debug.Log("Petal missed! Playing incorrect SFX.");
            soundManager.Play(incorrectSoundClip);
        }
        else
        {
            // At zero lives die(0) is called and the method returns, so no further petal is shot.
            die(0);
            return;
        }
        
        ShootRandomPetal();
    }

    void OnBagHit(ColliderEventSystem trigger, Collider2D other)
    {
        // Stopping the running shoot coroutine ends the caught petal's shot before the next one
        // starts.
        if (currentShootRoutine != null)
        {
            StopCoroutine(currentShootRoutine);
        }

        Debug.Log("Petal caught! Playing correct SFX.");
        soundManager.Play(correctSoundClip);

        var newScale = progressBar.localScale;
        newScale.x += progressBarIncreaseRate;
        progressBar.localScale = newScale;
        
        Destroy(other.gameObject);

        // The hit effect is skipped for the flower's last petal.
        if (petalRandomizer.randomRule.hasNumbersLeft())
        {
            GameObject go = Instantiate(bagHitEffectPrefab, bagController.transform.GetChild(0).position,
                Quaternion.identity);
            go.transform.SetParent(bagController.transform.GetChild(0));
        }


        ShootRandomPetal();
    }

    void EndGameSequence()
    {
        // Disabling BagController stops its Update from turning the bag during the end animation.
        bagController.enabled = false;
        Debug.Log("All petals collected. Playing end animation.");
        Transform bagGfx = bagController.transform.GetChild(0);
        // The bag graphic, child 0, is levelled and moved to the world origin over 0.5 s before
        // the end effect plays.
        bagGfx.eulerAngles = Vector3.zero;
        bagGfx.DOMove(Vector3.zero, 0.5f).SetEase(Ease.Linear)
            .OnComplete(OnEndTweenComplete);
    }

    void OnEndTweenComplete()
    {
        soundManager.Play(correctSoundClip);
        ParticleSystemCleaner endEffect =
            Instantiate(endGameEffectPrefab, bagController.transform.GetChild(0).position,
                Quaternion.identity);
        endEffect.transform.SetParent(bagController.transform.GetChild(0));
        // die(1) waits for the end effect's ParticleSystemDone event.
        endEffect.ParticleSystemDone += OnEndEffectComplete;
    }

    void OnEndEffectComplete(ParticleSystemEvent evt)
    {
        Debug.Log("End game success.");
        die(1);
    }
}
