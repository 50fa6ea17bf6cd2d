/*
 * Tracks a salad that is filled one ingredient at a time. Each ActivateEmptyIngredient call fades
 * in the bowl ingredient, swaps the empty one's sprite at the same index, then moves
 * currentEmptyIngredient to the next entry in array order.
 */
using EduUtils.Sound;
using UnityEngine;
using UnityEngine.Events;

public class Salad : MonoBehaviour
{
    [SerializeField] private GameObject root;
    [SerializeField] public EmptyIngredient[] emptyIngredients;
    [SerializeField] private BowlIngredient[] bowlIngredients;
    private int _bowlIndex;
    private int _emptyIndex;
    public EmptyIngredient currentEmptyIngredient { get; private set; }
    public bool IsCompleted;

    public event UnityAction OnSaladCompleted;

    private void ShowIngredient(int bowlIndex)
    {
        bowlIngredients[bowlIndex].Show();
    }

    public void ActivateEmptyIngredient(int bowlIndex)
    {
        ShowIngredient(bowlIndex);
        emptyIngredients[bowlIndex].SetSprite();
        // Completion counts calls, not distinct indexes; e.g. with three empties, the third call
        // sets IsCompleted and raises OnSaladCompleted.
        _emptyIndex++;
        if (_emptyIndex >= emptyIngredients.Length)
        {
            Debug.Log("Salad is completed!");
            IsCompleted = true;
            OnSaladCompleted?.Invoke();
        }
        else
        {
            currentEmptyIngredient = emptyIngredients[_emptyIndex];
        }
    }

    public void Show()
    {
        root.SetActive(true);
        currentEmptyIngredient = emptyIngredients[_emptyIndex];
    }

    public void Hide()
    {
        root.SetActive(false);
    }
}
