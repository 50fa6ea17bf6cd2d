/*
 * Moves a 2D jumper. Start gives it one upward impulse and listens for trigger contacts, Update
 * shifts it with the horizontal input axis and clamps x to minX..maxX, and FixedUpdate caps its
 * upward speed. Each tagged contact raises HandleHorikJump with three flags, which HorikJumpGame
 * reads as good, completed and died.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using UnityEngine;
using UnityEngine.Events;

public class Horik : MainGameScript
{
    [Header("Movement Settings")]
    [SerializeField] private float initialForce = 5f;
    [SerializeField] private float clickForce = 7f;
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float maxVerticalSpeed = 10f;

    [Header("Horizontal Boundaries")]
    [SerializeField] private float minX = -7f;
    [SerializeField] private float maxX = 70f;

    [Header("Components")]
    [SerializeField] private Rigidbody2D rb;

    [Header("Glow Interaction")]
    [SerializeField] private float glowBoostCooldown = 0.2f;
    private bool canBoost = true;
    private Animator animator;

    /// <summary>
    /// Glow sends true, false, false; obstacle sends all false; Finish sends true, true, false;
    /// ground sends false, false, true.
    /// </summary>
    public event UnityAction<bool, bool, bool> HandleHorikJump;

    private void Start()
    {
        // Overwrites the serialized reference with the component on this object.
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        rb.AddForce(Vector2.up * initialForce, ForceMode2D.Impulse);

        gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += OnTrigger;
    }

    private void Update()
    {
        HandleHorizontalMovement();
        ClampHorizontalPosition();
    }

    private void FixedUpdate()
    {
        ClampVerticalVelocity();
    }

    private void HandleHorizontalMovement()
    {
        float h = Input.GetAxis("Horizontal"); // Can be left/right arrow or A/D
        Vector3 pos = transform.position;
        // Scaled by deltaTime, so the speed is input times moveSpeed in units per second at any
        // frame rate.
        pos.x += h * moveSpeed * Time.deltaTime;
        transform.position = pos;
    }

    private void ClampHorizontalPosition()
    {
        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(pos.x, minX, maxX);
        transform.position = pos;
    }

    private void ClampVerticalVelocity()
    {
        // Only upward speed is capped; falling speed is left alone.
        if (rb.velocity.y > maxVerticalSpeed)
        {
            rb.velocity = new Vector2(rb.velocity.x, maxVerticalSpeed);
        }
    }

    private void OnTrigger(ColliderEventSystem eventTarget, Collider2D other)
    {
        // A glow touched during the cooldown matches none of the branches, so it stays in the
        // scene and gives no boost.
        if (other.CompareTag("glow") && canBoost)
        {
            Debug.Log("Glow triggered: " + other.name);
            Destroy(other.gameObject);
            AddUpwardForce();
            StartCoroutine(ResetBoostCooldown());
            HandleHorikJump?.Invoke(true, false, false);
        }
        else if (other.CompareTag("obstacle"))
        {
            // Disabling the collider makes each obstacle, like each finish, count only once.
            other.enabled = false;
            HandleHorikJump?.Invoke(false, false, false);
        }
        else if (other.CompareTag("Finish"))
        {
            other.enabled = false;
            HandleHorikJump?.Invoke(true, true, false);
        }
        else if (other.CompareTag("ground"))
        {
            HandleHorikJump?.Invoke(false, false, true);
        }
    }

    private void AddUpwardForce()
    {
        // The boost is clickForce limited to the room left below the cap. With clickForce 7, cap
        // 10 and upward speed 6 the impulse is 4; at speed -3 it is the full 7; at speed 10 it is
        // 0.
        float boost = Mathf.Clamp(clickForce, 0f, maxVerticalSpeed - rb.velocity.y);
        rb.AddForce(Vector2.up * boost, ForceMode2D.Impulse);
        Debug.Log("Boost applied.");
    }

    private System.Collections.IEnumerator ResetBoostCooldown()
    {
        canBoost = false;
        yield return new WaitForSeconds(glowBoostCooldown);
        canBoost = true;
    }
}
