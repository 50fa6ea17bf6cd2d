/*
 * Runs a sorting puzzle where each circle is an ObjectSequence showing one child. The level is
 * solved when the circles' current child indices, read left to right by x position, never
 * decrease. Show attaches a mouse handler to each circle and shuffles the circles into an unsolved
 * state. The player clicks one circle and then another, and the two trade places with a tween.
 * When the tween ends, the sorted check runs and may raise LevelCompleted. Each accepted press
 * raises OnClick(false, true) for the click sound, and OnSwap fires as the tween starts.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;


public class ButterflyLevelOne: ButterflyAbstractLevel {
    [SerializeField]
    private ObjectSequence[] butterflyCircles;
    
    private Randomizer _butterflyStepRandom;
    private List<ObjectSequence> _circleOrder = new();
    /// <summary>
    /// First circle of a pending pair; null while nothing is selected.
    /// </summary>
    private ObjectSequence _firstSelectedCircle;
    private GameObject _firstBorderInstance;
    private GameObject _secondBorderInstance;
    /// <summary>
    /// True from the second click until the swap tween completes. It blocks further clicks so the
    /// selected pair can't change mid-animation.
    /// </summary>
    private bool _isSwapping = false;
    
    public event UnityAction OnSwap;
    public override event UnityAction LevelCompleted;
    public override event UnityAction<bool, bool> OnClick;


    public override bool IsCompleted { get; set; }

    public override void Show() {
        base.Show();
        foreach (ObjectSequence sequence in butterflyCircles) {
            sequence.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnCircleClick;
        }
        
        OnShow();
        
    }
    
    private void OnShow() {
        // Each circle gets an index drawn from a Randomizer built over the first circle's
        // children. The draw repeats until the arrangement is not already sorted, so the level
        // never opens solved.
        _butterflyStepRandom = new Randomizer(butterflyCircles[0].children, false);
        _circleOrder = butterflyCircles.ToList(); 
        do {
            foreach (ObjectSequence objectSequence in butterflyCircles) {
                
                objectSequence.setCurrentChildIndex(_butterflyStepRandom.getRandom(false));
            }
        } while (IsSortedByCurrentChildIndex());
    }
    
    private void OnCircleClick(ObjectSequence target, MouseEventType type) {
        if (IsCompleted) return;
        if (_isSwapping ||  type != MouseEventType.ON_DOWN) return;
        
        OnClick?.Invoke(false, true);
        
        if (!_firstSelectedCircle) {
            
            _firstSelectedCircle = target;
            _firstBorderInstance = CreateBorder(target);
            return;
        }

        // Clicking the already selected circle cancels the selection.
        if (_firstSelectedCircle == target) {
            
            DestroySelectionBorders();
            _firstSelectedCircle = null;
            return;
        }
        
        _isSwapping = true;
        _secondBorderInstance = CreateBorder(target);
        // The short pause lets the second border show before the circles move. Both position
        // tweens then run together for 0.4 seconds.
        DOVirtual.DelayedCall(0.2f, () => {
            var firstSelectedCircleTransform = _firstSelectedCircle.transform;
            var secondSelectedCircleTransform = target.transform;

            Vector3 firstPosition = firstSelectedCircleTransform.position;
            Vector3 secondPosition = secondSelectedCircleTransform.position;

            var sequence = DOTween.Sequence();
            sequence.Join(firstSelectedCircleTransform.DOMove(secondPosition, 0.4f).SetEase(Ease.InOutQuad));
            sequence.Join(secondSelectedCircleTransform.DOMove(firstPosition, 0.4f).SetEase(Ease.InOutQuad));
            
            OnSwap?.Invoke();

            sequence.OnComplete(delegate {
                
                var firstIdx = _circleOrder.IndexOf(_firstSelectedCircle);
                var secondIdx = _circleOrder.IndexOf(target); 
                

                (_circleOrder[firstIdx], _circleOrder[secondIdx]) = (_circleOrder[secondIdx], _circleOrder[firstIdx]);


                DestroySelectionBorders();
                _firstSelectedCircle = null;
                _isSwapping = false;
                
                if (IsSortedByCurrentChildIndex()) {
                    Debug.Log("Circles are sorted by currentChildIndex!");
                    LevelCompleted?.Invoke();
                }
            });
        });
    }

    /// <summary>
    /// Builds an outline by copying the circle's current sprite in black, one sorting order behind
    /// it. Scale is set from lossyScale before parenting, and SetParent keeps the world scale, so
    /// the border stays 1.05 times the sprite's world size and then follows it. Returns null when
    /// the current child has no SpriteRenderer.
    /// </summary>
    private static GameObject CreateBorder(ObjectSequence circle) {
        SpriteRenderer originalRenderer = circle.CurrentChild.GetComponent<SpriteRenderer>();
        
        if (!originalRenderer)
            return null;
        
        GameObject borderObj = new GameObject("SelectionBorder");
        
        SpriteRenderer borderRenderer = borderObj.AddComponent<SpriteRenderer>();
        borderRenderer.sprite = originalRenderer.sprite;
        borderRenderer.color = Color.black;
        borderRenderer.sortingLayerID = originalRenderer.sortingLayerID;
        borderRenderer.sortingOrder = originalRenderer.sortingOrder - 1;
        borderObj.transform.position = originalRenderer.transform.position;
        borderObj.transform.localScale = originalRenderer.transform.lossyScale * 1.05f; 
        borderObj.transform.SetParent(originalRenderer.transform);

        return borderObj;
    }

    private void DestroySelectionBorders() {
        if (_firstBorderInstance) {
            Destroy(_firstBorderInstance);
            _firstBorderInstance = null;
        }
        
        if (_secondBorderInstance) {
            Destroy(_secondBorderInstance);
            _secondBorderInstance = null;
        }
    }
    
    /// <summary>
    /// Example: circles at x 0, 2 and 4 with indices 1, 3 and 2 give [1,3,2] against the expected
    /// [1,2,3], so they are not sorted. Equal indices still count as sorted in either order.
    /// </summary>
    private bool IsSortedByCurrentChildIndex() {
        var orderedByPosition = _circleOrder
            .OrderBy(c => c.transform.position.x)
            .Select(c => c.CurrentChildIndex)
            .ToList();

        var expectedOrder = orderedByPosition.OrderBy(i => i).ToList();

        return orderedByPosition.SequenceEqual(expectedOrder);
    }
}
