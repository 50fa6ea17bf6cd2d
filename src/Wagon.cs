/*
 * Forwards clicks on a wagon only while CanClick is true and the wagon holds no crystal. It keeps
 * the last crystal added, parented so the crystal moves with the wagon.
 */
using DG.Tweening;
using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

public class Wagon : MonoBehaviour
{
    private GameObject diamant;
    public bool CanClick { get; set; } = true;
    //TWEEN WHEEL
    public DOTweenPath wheelTweenPath;
    public event UnityAction<Wagon> WagonClicked;

    private void Start()
    {
        this.gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnWagonClicked;
    }

    private void OnWagonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (CanClick)
            {
                if (diamant)
                    return;
                
                WagonClicked?.Invoke(this);
            }
        }
    }

    public void AddCrystal(GameObject crystal)
    {
        diamant = crystal;
        diamant.transform.SetParent(transform);
    }

    public void ClearCrystal()
    {
        if (diamant)
        {
            // Clearing also sets CanClick back to true; with no crystal nothing changes.
            Destroy(diamant.gameObject);
            diamant = null;
            CanClick = true;
        }
    }

    public bool HasDiamant() => diamant;

    public void StartWheelRotation()
    {
        // Restarts the wheel path tween from its start, including its delay.
        wheelTweenPath.tween.Restart(true, -1f);
    }
}
