/*
 * Moves a dragon vertically under player input and ends the flight after a set duration.
 * InitDragon must run first: it fetches the components used by FixedUpdate and the blink, listens
 * for "obstacle" triggers and starts the wave-spawning loop. FixedUpdate applies force, damping
 * and clamps and counts flight time. At flyDuration it stops the waves, blocks hits and raises
 * OnDragonFlyEnd. A hit outside an immune period raises OnHit and starts a blinking immune phase.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using EduUtils.Visual;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Events;

[RequireComponent(typeof(Rigidbody2D), typeof(SpriteRenderer))]
public class DragonController : MonoBehaviour
{
    public event UnityAction OnHit;

    public event UnityAction OnWaveSpawned;

    public event UnityAction OnDragonFlyEnd;
    private bool _flyEnded;

    [Header("Movement Settings")]
    [SerializeField] private float moveForce = 15f;
    [SerializeField] private float maxVerticalSpeed = 4f;
    [SerializeField] private float yMin = -3f;
    [SerializeField] private float yMax = 3f;
    [SerializeField] private float damping = 3f;
    [SerializeField] private float flyDuration = 60f;

    [Header("Hit Reaction")]
    [SerializeField] private float invincibilityDuration = 1.5f;
    [SerializeField] private float blinkInterval = 0.15f;

    [SerializeField] private GameObject wavePrefab;
    [SerializeField] private Transform frontSpawnPoint;
    private Rigidbody2D rb;
    private SpriteRenderer spriteRenderer;
    private bool isInvincible = false;
    private float verticalInput;
    private float _currentFlyDuration;
    private Coroutine _spawnWavesCoroutine;

    public void InitDragon(float duration)
    {
        flyDuration = duration;
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb.gravityScale = 0f;
        rb.freezeRotation = true;
        gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += HandleTriggerEnter;
        _spawnWavesCoroutine = StartCoroutine(SpawnWaveRoutineLoop());
    }
    private IEnumerator SpawnWaveRoutineLoop()
    {
        // One cycle is three waves 0.4 s apart, then a 3 s pause, repeated until the coroutine is
        // stopped when the flight ends.
        while (true)
        {
            yield return StartCoroutine(SpawnWavesCoroutine(3));
            yield return new WaitForSeconds(3f);
        }
    }

    private IEnumerator SpawnWavesCoroutine(int count)
    {
        // Waves travel to x = 12 at 5 units per second, so a spawn point at x = 2 gives a 10-unit
        // trip lasting 2 s.
        float distance = Mathf.Abs(12f - frontSpawnPoint.position.x);
        float moveDuration = distance / 5f;
        // Indexed by wave number, so count must not exceed three; later waves in a burst are
        // fainter.
        float[] fadeValues = { 1f, 0.75f, 0.5f };
        OnWaveSpawned?.Invoke();
        for (int i = 0; i < count; i++)
        {
            GameObject wave = Instantiate(wavePrefab, frontSpawnPoint.position, Quaternion.Euler(0, 0, 90));
            wave.GetComponent<SpriteRenderer>().DOFade(fadeValues[i], 0.2f);
            Transform waveTransform = wave.transform;
            waveTransform.DOMoveX(12f, moveDuration).SetEase(Ease.Linear)
                         .OnComplete(() => Destroy(wave));

            yield return new WaitForSeconds(0.4f);
        }
    }

    private void HandleTriggerEnter(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.CompareTag("obstacle"))
        {
            Hit();
        }
    }

    void Update()
    {
        verticalInput = Input.GetAxisRaw("Vertical");
    }

    void FixedUpdate()
    {
        if (verticalInput != 0)
        {
            rb.AddForce(new Vector2(0f, verticalInput * moveForce));
        }
        else
        {
            // Without input the vertical speed decays exponentially: damping 3 at a 0.02 s step
            // multiplies it by about 0.94 each step.
            rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y * Mathf.Exp(-damping * Time.fixedDeltaTime));
        }

        // Clamping the speed and then the position keeps the dragon between yMin and yMax,
        // whatever force has built up.
        float clampedVelocityY = Mathf.Clamp(rb.velocity.y, -maxVerticalSpeed, maxVerticalSpeed);
        rb.velocity = new Vector2(rb.velocity.x, clampedVelocityY);

        Vector2 pos = rb.position;
        pos.y = Mathf.Clamp(pos.y, yMin, yMax);
        rb.position = pos;

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts elapsed
        // physics time.
        _currentFlyDuration += Time.deltaTime;
        if (_currentFlyDuration >= flyDuration && !_flyEnded)
        {
            _flyEnded = true;
            if (_spawnWavesCoroutine != null)
                StopCoroutine(_spawnWavesCoroutine);
            // Setting isInvincible makes Hit return early from this point on.
            isInvincible = true;
            Debug.Log("End game. Dragon has flown for the specified duration.");
            // Fires once, on the physics step that reaches the duration.
            OnDragonFlyEnd?.Invoke();
            return;
        }
    }

    private void Hit()
    {
        if (isInvincible) return;
        OnHit?.Invoke();
        Debug.Log("Dragon was hit!");
        StartCoroutine(BlinkAndInvincible());
    }

    private IEnumerator BlinkAndInvincible()
    {
        isInvincible = true;
        float timer = 0f;

        // With the defaults the sprite toggles about ten times, 0.15 s apart, over 1.5 s, then is
        // forced visible so it never ends hidden.
        while (timer < invincibilityDuration)
        {
            spriteRenderer.enabled = !spriteRenderer.enabled;
            yield return new WaitForSeconds(blinkInterval);
            timer += blinkInterval;
        }

        spriteRenderer.enabled = true;
        isInvincible = false;
    }
}
