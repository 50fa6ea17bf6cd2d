/*
 * Swings a hook back and forth and sends a copy of its head down to grab objects tagged "crystal"
 * or "mole". Collect pauses the swing, hides the real head and tweens a clone down and back up
 * while the rope stretches. A touched target pauses the dive, the claws animate, the object is
 * attached to the clone and ReturnHookImmediately reels it in. ResumeRotate then destroys the
 * clone, restores the swing and reports the grabbed tag, or "", through OnCollectingComplete.
 */
using DG.Tweening;
using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

public class HookCollectorController : MonoBehaviour
{
    public event UnityAction<string> OnCollectingComplete;

    [SerializeField] private float rotateSpeed = 2f;
    [SerializeField] private GameObject hookHead;
    [SerializeField] private Transform rope;

    /// <summary>
    /// 1 while diving, -1 while reeling back a grabbed object.
    /// </summary>
    public int actionDirection { get; private set; } = 1;

    private Tween rotationTween;
    private Sequence hookSequence;
    private float initHookY, initRopeScaleY;
    private GameObject _hookClone;
    private string _collectedTag = "";

    /// <summary>
    /// False while the dive is paused for the claw animation and after the sequence completes.
    /// </summary>
    public bool IsCollecting =>
        hookSequence != null && hookSequence.IsActive() && hookSequence.IsPlaying();

    void Start()
    {
        // Recorded in Start so every return tween restores the resting depth and rope length.
        initHookY = hookHead.transform.localPosition.y;
        initRopeScaleY = rope.localScale.y;
    }

    public void StartRotate()
    {
        // A starting tilt between 0 and 180 degrees gives +60 and anything else gives -60; the
        // tween then swings to the opposite angle and back, each leg lasting rotateSpeed seconds.
        float sign = transform.rotation.eulerAngles.z > 0 && transform.rotation.eulerAngles.z < 180 ? 1 : -1;
        rotationTween?.Kill();

        float startAngle = 60f * sign;
        float endAngle = -startAngle;
        transform.rotation = Quaternion.Euler(0, 0, startAngle);

        rotationTween = transform.DORotate(new Vector3(0, 0, endAngle), rotateSpeed)
            .SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    private void ResumeRotate()
    {
        // Destroying the clone also removes any grabbed object, since that object was parented
        // under it.
        Destroy(_hookClone.gameObject);
        hookHead.gameObject.SetActive(true);
        rotationTween?.Play();
        hookSequence?.Play();
        OnCollectingComplete?.Invoke(_collectedTag);
        // Reset so the next dive reports "" unless something is grabbed.
        _collectedTag = "";
    }

    private void Stop()
    {
        rotationTween?.Pause();
        hookSequence?.Pause();
    }

    public void Collect()
    {
        Stop();
        actionDirection = 1;

        _hookClone = Instantiate(hookHead.gameObject, hookHead.transform.parent);
        _hookClone.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += OnHookTriggered;

        hookHead.gameObject.SetActive(false);

        hookSequence = DOTween.Sequence();
        // Both phases last 1 s: the clone reaches local y -8 while the rope scales to 0.82, then
        // both return to their recorded values.
        hookSequence
            .Append(_hookClone.transform.DOLocalMoveY(-8f, 1f).SetEase(Ease.Linear)).Join(rope.DOScaleY(0.82f, 1f).SetEase(Ease.Linear))
            .Append(_hookClone.transform.DOLocalMoveY(initHookY, 1f).SetEase(Ease.Linear)).Join(rope.DOScaleY(initRopeScaleY, 1f).SetEase(Ease.Linear))
            .OnComplete(ResumeRotate);
    }

    private void OnHookTriggered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.CompareTag("crystal") || other.CompareTag("mole"))
        {
            _collectedTag = other.tag;
            // The collider is disabled so the same object cannot trigger the hook again, and the
            // hook grabs nothing more on this dive.
            other.enabled = false;
            eventTarget.TriggerEntered -= OnHookTriggered;
            hookSequence.Pause();

            Transform claw1 = _hookClone.transform.Find("claw1");
            Transform claw2 = _hookClone.transform.Find("claw2");
            Transform hookOrigin = _hookClone.transform.Find("hookOrigin");

            // The claws open to ±60 degrees in 0.2 s, then close to ±30 starting at 0.21 s; the
            // object is attached once the second close finishes.
            claw1.DOLocalRotate(new Vector3(0, 0, -60), 0.2f).SetEase(Ease.Linear);
            claw2.DOLocalRotate(new Vector3(0, 0, 60), 0.2f).SetEase(Ease.Linear);

            claw1.DOLocalRotate(new Vector3(0, 0, -30), 0.2f).SetEase(Ease.Linear).SetDelay(0.21f);
            claw2.DOLocalRotate(new Vector3(0, 0, 30), 0.2f).SetEase(Ease.Linear).SetDelay(0.21f)
                .OnComplete(() =>
                {
                    other.transform.SetParent(hookOrigin);
                    other.transform.localPosition = Vector3.zero;
                    ReturnHookImmediately();
                });
        }
    }

    private void ReturnHookImmediately()
    {
        actionDirection = -1;

        Stop();
        // Replaces the paused dive, killed, so the return starts from the current depth.
        hookSequence.Kill();
        hookSequence = DOTween.Sequence();
        hookSequence
            .Append(_hookClone.transform.DOLocalMoveY(initHookY, 1f).SetEase(Ease.Linear)).Join(rope.DOScaleY(initRopeScaleY, 1f).SetEase(Ease.Linear))
            .OnComplete(ResumeRotate);
    }
}
