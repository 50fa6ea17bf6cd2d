using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The glass both juice games pour into: ProcessGlass fills it with one colour's juice, raises
/// GlassFilled when full, then empties it and raises OnJuiceDone.
/// </summary>
public class GlassController : MonoBehaviour
{
    [SerializeField] private SpriteRenderer juice;
    [SerializeField] private Color[] juiceColors;
    [SerializeField] private float fillTime = 1f;
    [SerializeField] private float holdTime = 1f;
    [SerializeField] private float emptyTime = 0.5f;

    public event UnityAction GlassFilled;
    public event UnityAction OnJuiceDone;

    public void ProcessGlass(int colorIndex)
    {
        juice.color = juiceColors[colorIndex];
        juice.transform.DOKill();
        juice.transform.localScale = new Vector3(1, 0, 1);
        juice.transform.DOScaleY(1f, fillTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            GlassFilled?.Invoke();
            juice.transform.DOScaleY(0f, emptyTime).SetDelay(holdTime).SetEase(Ease.Linear)
                .OnComplete(() => OnJuiceDone?.Invoke());
        });
    }
}
