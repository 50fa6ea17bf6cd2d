/*
 * A tube that accepts the currently selected juice target. A click compares that target's color
 * with the tube's and reports the result through OnTubeClicked. On a match, a copy of the target
 * is animated into the tube before ProcessGlassJuice is raised with the color. The selection is
 * fed in through UpdateClickedTarget and cleared once the animation ends.
 */
using DG.Tweening;
using UnityEngine;
using EduUtils.Events;
using UnityEngine.Events;

public class ClickableTube : MonoBehaviour,IClickableTarget
{
    [SerializeField]
    private bool _canClick = true;
    [SerializeField] private Transform topTarget;

    public TargetColor targetColor;

    public DOTweenPath path;

    [SerializeField] private ClickableJuiceTarget _clickedTarget;
    public event UnityAction<bool> OnTubeClicked;
    public event UnityAction<TargetColor> ProcessGlassJuice;


    void Start()
    {
        gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnClicked;
        if (!path)
        {
            path = GetComponentInChildren<DOTweenPath>();
        }

    }

    public void LockEvent(bool locked)
    {
        _canClick = !locked;
    }
    public void UpdateClickedTarget(ClickableJuiceTarget target)
    {
        _clickedTarget = target;
    }

    private void OnClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && _canClick)
        {
            // With no selected target the click is ignored and no event is raised.
            if(!_clickedTarget)
                return;

            bool correctTube = _clickedTarget.targetColor == targetColor;
            
            OnTubeClicked?.Invoke(correctTube);
            
            if (correctTube)
            {

                // A copy does the flying, so the original can be hidden at once while staying in
                // the scene.
                GameObject flyingCopy = Instantiate(_clickedTarget.gameObject, _clickedTarget.transform.position,
                    Quaternion.identity);
                
                _clickedTarget.gameObject.SetActive(false);

                // The copy moves to x -11.5, jumps to topTarget, then moves into the tube while
                // shrinking to 0.75 over the same half second.
                flyingCopy.transform.DOMoveX(-11.5f, 0.5f).SetEase(Ease.OutBack)
                    .OnComplete(() =>
                    {
                        flyingCopy.transform.position = topTarget.position;
                        flyingCopy.transform.DOMove(target.transform.position, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            ProcessGlassJuice?.Invoke(_clickedTarget.targetColor);
                            
                            flyingCopy.transform.DOKill();
                            Destroy(flyingCopy);
                            // Clearing the selection means the next click does nothing until a new
                            // target is given.
                            _clickedTarget = null;
                        });
                        flyingCopy.transform.DOScale(0.75f,0.5f).SetEase(Ease.Linear);
                    });
            
            }
            else
            {
                Debug.Log(_clickedTarget);
                Debug.Log("Wrong tube clicked for target color: " + targetColor.ToString());
            }

         }
    }

}
