/*
 * Scrolls an obstacle left, destroys it past destroyX, and uses one randomly chosen child of its
 * ObjectSequence. That child starts fully transparent and shows only briefly when something tagged
 * "wave" or "horik" touches it.
 */
using System.Collections;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;

public class ObstacleMover : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float destroyX = -11f;

    private ObjectSequence sequence;
    private SpriteRenderer spriteRenderer;
    private Coroutine fadeCoroutine;

    void Start()
    {
        sequence = GetComponent<ObjectSequence>();
        // The trigger listener and sprite come from the current child after randomising, so this
        // script ignores the other children.
        sequence.setRandomCurrentChildIndex();
        sequence.CurrentChild.AddComponent<ColliderEventSystem>().TriggerEntered += OnWaveHit;
        spriteRenderer = sequence.CurrentChild.GetComponent<SpriteRenderer>();
        spriteRenderer.color = new Color(
            spriteRenderer.color.r,
            spriteRenderer.color.g,
            spriteRenderer.color.b,
            0f
        );
    }

    private void OnWaveHit(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.CompareTag("wave") || other.CompareTag("horik"))
        {
            // Because the coroutine restarts, a new hit fades in from whatever alpha the sprite
            // has at that moment.
            if (fadeCoroutine != null)
                StopCoroutine(fadeCoroutine);

            fadeCoroutine = StartCoroutine(FadeInThenFadeOut());
        }
    }

    private IEnumerator FadeInThenFadeOut()
    {

        float elapsed = 0f;
        Color startColor = spriteRenderer.color;
        Color targetColor = new Color(startColor.r, startColor.g, startColor.b, 1f);

        // Fades in over 0.3 s, holds fully opaque for 0.5 s, then fades out over 0.3 s, keeping
        // the sprite's colour channels.
        while (elapsed < 0.3f)
        {
            elapsed += Time.deltaTime;
            spriteRenderer.color = Color.Lerp(startColor, targetColor, elapsed / 0.3f);
            yield return null;
        }

        spriteRenderer.color = targetColor;

       
        yield return new WaitForSeconds(0.5f);

       
        elapsed = 0f;
        startColor = spriteRenderer.color;
        targetColor = new Color(startColor.r, startColor.g, startColor.b, 0f);

        while (elapsed < 0.3f)
        {
            elapsed += Time.deltaTime;
            spriteRenderer.color = Color.Lerp(startColor, targetColor, elapsed / 0.3f);
            yield return null;
        }

        spriteRenderer.color = targetColor;
        fadeCoroutine = null;
    }
    void Update()
    {
        transform.position += Vector3.left * moveSpeed * Time.deltaTime;

        // At the default 5 units per second, an obstacle starting at x = 9 travels 20 units and is
        // destroyed after 4 s.
        if (transform.position.x < destroyX)
        {
            Destroy(gameObject);
        }
    }
}
