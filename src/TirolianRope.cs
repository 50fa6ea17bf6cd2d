/*
 * Moves a rider child along one rope to an end-point child and reports when it arrives. ShowPlayer
 * must run first, since it finds the rider as child 0 and the end point as child 1. DoPath then
 * tweens the rider's local position to the end point's and raises OnPathComplete.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class TirolianRope : MonoBehaviour
{
    public event UnityAction OnPathComplete;

    public Transform endPoint { get; private set; }
    public Transform target { get; private set; }

    public void ShowPlayer()
    {
        target = transform.GetChild(0);
        target.gameObject.SetActive(true);
        endPoint = transform.GetChild(1);
        
        Debug.Log("Player shown at position: " + target.localPosition);
    }
    
    public void HidePlayer()
    {
        if (target)
        {
            target.gameObject.SetActive(false);
        }
    }

    public void DoPath(float duration, Ease ease = Ease.Linear)
    {
        if (!target || !endPoint)
        {
            Debug.LogError("Target or path points are not set.");
            return;
        }

        target.DORewind(true); // Rewind to ensure it starts from the beginning
        target.DOLocalMove(endPoint.localPosition, duration).SetEase(ease).OnComplete(() =>
        {
            OnPathComplete?.Invoke();
        });
    }
}
