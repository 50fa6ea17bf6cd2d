/*
 * Base level component that shows or hides itself by toggling the serialized root object, and
 * declares virtual completion and two-flag click events plus a completed flag for subclasses to
 * supply.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Chonks;
using EduUtils.Tweens.TweenToCoroutine;

public abstract class ButterflyAbstractLevel : MonoBehaviour
{
    [SerializeField] private GameObject _root;

    public virtual event UnityAction LevelCompleted;
    public virtual event UnityAction<bool, bool> OnClick;
    public virtual bool IsCompleted { get; set; }


    public virtual void Show()
    {
        _root.SetActive(true);
    }

    public virtual void Hide()
    {
        _root.SetActive(false);
    }
}
