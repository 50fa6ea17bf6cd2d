/*
 * Base for the cake levels, whose Show and Hide switch the serialized root on and off. Subclasses
 * raise completion, click-result and sound-request events for the game.
 */
using System;
using UnityEngine;

public abstract class AbstractCakeLevel : MonoBehaviour
{
    [SerializeField] private GameObject _root;
    public virtual event Action LevelCompleted;
    public virtual event Action<bool> OnClick;
    public virtual event Action<int, int> OnAsk;
    public virtual bool CanClick { get; set; } = true;

    public virtual void Show()
    {
        _root.SetActive(true);
    }

    public virtual void Hide()
    {
        _root.SetActive(false);
    }
}
