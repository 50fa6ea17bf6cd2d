/*
 * Moves a train of Wagon objects across the screen and relays their clicks through WagonClicked.
 * TrainMove locks clicks, sends the train to x = 22 and empties every wagon. When the round is
 * complete it reports true and stays off screen with clicks still locked. Otherwise it re-enters
 * from x = -12 to x = 2.5, unlocks clicks and reports false.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Train : MonoBehaviour
{
    public event UnityAction<Wagon> WagonClicked;
    public event UnityAction<bool> OnTrainMoveComplete;

    [SerializeField] private Wagon[] wagons;
    /// <summary>
    /// Used as the tween duration in seconds for each leg, not as a speed.
    /// </summary>
    [SerializeField] private float moveSpeed = 2.5f;
    private const float _sceneViewX = 2.5f;

    void Start()
    {
        foreach (var wagon in wagons)
        {
            wagon.WagonClicked += OnWagonClicked;
        }
    }

    public void ResetDiamonds()
    {
        foreach (var wagon in wagons)
        {
            wagon.ClearCrystal();
        }
    }

    public void TrainMove(bool isCompleted)
    {
        LockWagonsClick(true);
        foreach (var wagon in wagons)
        {
            wagon.StartWheelRotation();
        }
        transform.DOMoveX(22f, moveSpeed).SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    foreach (var wagon in wagons)
                    {
                        wagon.ClearCrystal();
                    }

                    if (isCompleted == true)
                    {
                        Debug.Log("End of train move");
                        OnTrainMoveComplete?.Invoke(true);
                        return;
                    }
                    foreach (var wagon in wagons)
                    {
                        wagon.StartWheelRotation();
                    }

                    transform.DOMoveX(_sceneViewX, moveSpeed).From(-12f).SetEase(Ease.Linear)
                        .OnComplete(() =>
                        {
                            Debug.Log("Train move complete");
                            LockWagonsClick(false);
                            OnTrainMoveComplete.Invoke(false);
                        });
                });
    }


    private void OnWagonClicked(Wagon target)
    {
        WagonClicked?.Invoke(target);
    }

    public void LockWagonsClick(bool lockClick)
    {
        foreach (var wagon in wagons)
        {
            // Passing true disables clicking on every wagon, and false enables it.
            wagon.CanClick = !lockClick;
        }
    }

    /// <summary>
    /// Counts wagons whose HasDiamant returns true; ResetDiamonds and each departure clear them.
    /// </summary>
    public int GetFilledWagonsCount()
    {
        int count = 0;
        foreach (var wagon in wagons)
        {
            if (wagon.HasDiamant())
            {
                count++;
            }
        }
        return count;
    }
}
