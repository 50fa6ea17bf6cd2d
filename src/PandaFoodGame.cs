/*
 * Runs a panda feeding game. PandaFoodGame spawns bamboo that slides across the screen, and each
 * click on a bamboo fills the next slot in rightBambooSequences and raises the static
 * CollectedBambooCount. Each Panda loses hunger every frame. Clicking a panda while bamboo is held
 * raises its bar and fires OnEat, and the game then empties a slot and lowers the count. A panda
 * whose bar reaches zero fires OnStarving and costs a life; the game is lost when lives run out
 * and won when gameDuration runs down.
 */
using System.Collections;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;

public class Panda : MonoBehaviour
{
    [SerializeField] private ScalingBar hungerBar;
    [SerializeField] private Animator pandaAnimator;      // Reference to the Animator
    [SerializeField] private SpriteRenderer pandaSpriteRenderer;
    [SerializeField] private float maxHunger = 100f;
    [SerializeField] private float currentHunger = 100f;
    [SerializeField] private float hungerDecreaseRate = 1f; // Hunger lost per second
    [SerializeField] private float hungerIncreaseRate = 5f; // Hunger gained per click
    [SerializeField] private float hungerDecreaseInterval = 1f;
    [SerializeField] private float initialDelay = 2f;
    private GameObject _border;

    /// <summary>
    /// Set when the bar empties, and it stops the decrease; only a feed clears it.
    /// </summary>
    private bool isStarved;
    private bool isHungryAnimationShowing;
    public event UnityAction OnEat;
    public event UnityAction OnStarving;

    private void Start()
    {
        gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnPandaClicked;
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;

        // Initialize components
        pandaAnimator = GetComponent<Animator>();
        pandaSpriteRenderer = GetComponent<SpriteRenderer>();
        isStarved = false;
        isHungryAnimationShowing = false;
    }

    private void Update()
    {
        if (isStarved)
        {
            return;
        }

        // Decrease hunger over time
        hungerBar.precentage -= hungerDecreaseRate * Time.deltaTime;

        // Check if hunger has reached 0
        if (hungerBar.precentage <= 0)
        {
            // The decrease stops here, so OnStarving fires once each time the bar empties. Feeding
            // clears isStarved, and a later emptying fires it again, costing another life.
            isStarved = true;
            OnStarving?.Invoke();
            return;
        }

        // The hungry animation starts once at 20 or below and can play again only after a feed.
        if (hungerBar.precentage <= 20 && !isHungryAnimationShowing)
        {
            isHungryAnimationShowing = true;
            // Trigger the "hungry" animation
            pandaAnimator.Play("hungry");
        }
    }

    private void OnPandaClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            // Only reads the shared count; the decrement happens in PandaFoodGame.OnPandaEat
            // through OnEat.
            if (PandaFoodGame.CollectedBambooCount <= 0)
            {
                Debug.Log("No bamboo collected!");
                return;
            }

            // Feeding is refused only at or above maxHunger, so a bar at 98 with rate 5 becomes
            // 103; nothing here caps it.
            if (hungerBar.precentage < maxHunger)
            {
                isStarved = false;
                isHungryAnimationShowing = false;
                hungerBar.precentage += hungerIncreaseRate;
                pandaAnimator.Play("eat");
                OnEat?.Invoke();
            }
            else { Debug.Log("Panda is already full!"); }
        }
        else if (type == MouseEventType.ENTER || type == MouseEventType.OVER)
        {
            // ENTER and OVER both arrive while hovering, and this check keeps a single border.
            if (!_border)
            {
                _border = CreateBorder(target);
            }
        }
        else if (type == MouseEventType.EXIT)
        {
            if (_border)
            {
                Destroy(_border);
            }
        }
    }

    /// <summary>
    /// Builds a black copy of the panda sprite, parents it to the target, scales it to 1.05 and
    /// draws it one sorting order below, so only its rim shows around the panda.
    /// </summary>
    private GameObject CreateBorder(GameObject target)
    {
        var border = new GameObject("Border");
        border.transform.SetParent(target.transform);
        border.transform.localPosition = Vector3.zero;
        border.transform.localScale = Vector3.one * 1.05f;
        border.AddComponent<SpriteRenderer>().sprite = pandaSpriteRenderer.sprite;
        border.GetComponent<SpriteRenderer>().color = Color.black;
        border.GetComponent<SpriteRenderer>().sortingLayerName = pandaSpriteRenderer.sortingLayerName;
        border.GetComponent<SpriteRenderer>().sortingOrder = pandaSpriteRenderer.sortingOrder - 1;

        return border;
    }
}

public class PandaFoodGame : MainGameScript
{
    [SerializeField] private LifeHUD lifeHUD;
    [SerializeField] private AudioClip goodSFX;
    [SerializeField] private AudioClip badSFX;
    [SerializeField] private AudioClip clickFX;
    [SerializeField] private GameObject bambooPrefab;
    [SerializeField] private Transform bambooSpawnPoint;
    [SerializeField] private float bambooSpawnInterval = 2f;
    [SerializeField] private float gameDuration = 60f;

    [SerializeField] private ObjectSequence[] rightBambooSequences;

    [SerializeField] private Panda[] pandas;

    /// <summary>
    /// Next empty slot in rightBambooSequences, kept between 0 and Length.
    /// </summary>
    private int currentBambooIndex;

    /// <summary>
    /// Static, so Panda can read it without a reference; Start resets it for each new game.
    /// </summary>
    public static int CollectedBambooCount { get; private set; }
    private bool canClick;

    private SoundManager _soundManager;
    private SoundClip _goodSFX;
    private SoundClip _badSFX;
    private SoundClip _clickSFX;

    private void Start()
    {
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();
        _goodSFX = _soundManager.addSound(goodSFX, "SFX");
        _badSFX = _soundManager.addSound(badSFX, "SFX");
        _clickSFX = _soundManager.addSound(clickFX, "SFX");
        // Reset here because the static value carries over from any previous game.
        CollectedBambooCount = 0;

        StartCoroutine(BambooSpawnLoop());

        foreach (var panda in pandas)
        {
            panda.OnEat += OnPandaEat;
            panda.OnStarving += OnPandaStarving;
        }

        canClick = true;
    }

    private void OnPandaEat()
    {
        _goodSFX.Play();
        // Steps back first so the index points at the last filled slot, which is then emptied with
        // child 0. With three slots filled the index is 3, becomes 2, and slot 2 is cleared; at 0
        // it stays at 0.
        currentBambooIndex--;
        
        if (currentBambooIndex < 0)
        {
            currentBambooIndex = 0;
        }

        Debug.Log("currentBambooIndex: " + currentBambooIndex);
        rightBambooSequences[currentBambooIndex].setCurrentChildIndex(0);


        CollectedBambooCount--;
        if (CollectedBambooCount < 0)
        {
            CollectedBambooCount = 0;
        }
    }

    private void OnPandaStarving()
    {
        _badSFX.Play();
        var life = lifeHUD.decreaseLifes();
        if (life <= 0)
        {
            // Stops the spawning loop and unsubscribes every panda, so no further events arrive
            // after die(0).
            StopAllCoroutines();

            foreach (var panda in pandas)
            {
                panda.OnEat -= OnPandaEat;
                panda.OnStarving -= OnPandaStarving;
            }

            Debug.Log("END GAME BAD");
            canClick = false;
            die(0);
        }
    }

    /// <summary>
    /// Repeats until StopAllCoroutines runs on a win or a loss; the first bamboo appears after one
    /// interval.
    /// </summary>
    private IEnumerator BambooSpawnLoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(bambooSpawnInterval);
            SpawnBamboo();
        }
    }

    private void Update()
    {
        if (!canClick)
        {
            return;
        }

        // Counts down only while canClick is true, so the timer stops after a loss.
        gameDuration -= Time.deltaTime;
        if (gameDuration <= 0)
        {
            canClick = false;
            StopAllCoroutines();

            // Both handlers are removed, so a panda starving after the win costs no life.
            foreach (var panda in pandas)
            {
                panda.OnEat -= OnPandaEat;
                panda.OnStarving -= OnPandaStarving;
            }

            Debug.Log("Game Over! Total Bamboo Collected: " + CollectedBambooCount);
            die(1);
        }
    }

    private void SpawnBamboo()
    {
        var bamboo = Instantiate(bambooPrefab, bambooSpawnPoint.position, Quaternion.identity);
        // Slides to the mirror x of the spawn point over 10 s, then destroys itself if no one
        // clicks it.
        bamboo.transform.DOMoveX(-bambooSpawnPoint.position.x, 10f)
            .SetEase(Ease.Linear)
            .OnComplete(() => Destroy(bamboo));
        bamboo.transform.rotation = RandomRotation();
        bamboo.AddComponent<MouseEventSystem>().MouseEvent += OnBambooClick;
    }

    private static Quaternion RandomRotation()
    {
        // A z tilt between 0 and -180 degrees.
        return Quaternion.Euler(0, 0, Random.Range(0f, -180f));
    }

    private void OnBambooClick(GameObject target, MouseEventType type)
    {
        if (type != MouseEventType.MOUSE_DOWN || !canClick)
        {
            return;
        }

        _clickSFX.Play();
        Destroy(target.gameObject);

        // With all slots full the index equals Length, so it is pulled back to the last slot,
        // which is set full again. With 5 slots, a sixth click rewrites slot 4 and leaves the
        // index at 5.
        if (currentBambooIndex > rightBambooSequences.Length - 1)
        {
            currentBambooIndex = rightBambooSequences.Length - 1;
        }

        rightBambooSequences[currentBambooIndex].setCurrentChildIndex(1);
        currentBambooIndex++;
        if (currentBambooIndex > rightBambooSequences.Length)
        {
            currentBambooIndex = rightBambooSequences.Length;
        }

        Debug.Log("currentBambooIndex: " + currentBambooIndex);


        CollectedBambooCount++;
        // Capped at the slot count, so bamboo clicked while every slot is full adds nothing.
        if (CollectedBambooCount > rightBambooSequences.Length)
        {
            CollectedBambooCount = rightBambooSequences.Length;
        }
    }
}
