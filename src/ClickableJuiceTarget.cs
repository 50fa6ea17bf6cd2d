/*
 * A selectable ingredient target. Init shows it with a pop-in tween and picks the child whose name
 * prefix sets its color, and each click toggles a selected state that pulses the scale and is
 * reported through OnTargetClicked. Other code can lock clicks with LockEvent or clear the
 * selection with ResetTarget.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;


public class ClickableJuiceTargetMouseEvent : GenericMouseEvent<ClickableJuiceTarget>
{

}

public class ClickableJuiceTarget : ObjectSequence, IClickableTarget
{
    /// <summary>
    /// Lookup ignores case, so a prefix of "Red" or "RED" both give TargetColor.Red.
    /// </summary>
    static readonly Dictionary<string, TargetColor> colorMap = new Dictionary<string, TargetColor>(StringComparer.OrdinalIgnoreCase)
    {
        { "red", TargetColor.Red },
        { "green", TargetColor.Green },
        { "yellow", TargetColor.Yellow },
        { "orange", TargetColor.Orange },
        { "purple", TargetColor.Purple },
    };
   
   public TargetColor targetColor;
   private bool _canClick = true;
   private bool _clicked = false;

   [SerializeField]
   public FruitVegie fruitVegie;

   private void Start()
   {
      gameObject.GetOrAddComponent<ClickableJuiceTargetMouseEvent>().MouseEvent += OnClicked;
   }

   public void Init(int index)
   {
      gameObject.SetActive(true);
      
      transform.DOScale(1f, .25f)
          .From(0)
          .SetDelay(UnityEngine.Random.Range(.1f, .25f))
          .SetEase(Ease.OutBack);
      // The index must be set before the color and FruitVegie are read, since both come from
      // CurrentChild.
      setCurrentChildIndex(index);
      targetColor = StringToTargetColor();
      fruitVegie = CurrentChild.GetComponent<FruitVegie>();
   }
   public event UnityAction<ClickableJuiceTarget> OnTargetClicked;

   private void OnClicked(ClickableJuiceTarget target, MouseEventType type)
   {
      if (type == MouseEventType.CLICK && _canClick)
      { 
         // A click on an unselected target selects it and passes this; a click on a selected one
         // deselects it and passes null.
         bool changedState = !_clicked;
         OnTargetClicked?.Invoke(changedState ? this : null);
         
         // Stops the pop-in or pulsing tween so the new scale tween doesn't fight it.
         transform.DOKill();
         
         if (changedState)
         {
            _clicked = true;
            transform.localScale=Vector3.one;
            transform.DOScale(1.1f, 0.4f)
               .SetEase(Ease.InOutSine)
               .SetLoops(-1, LoopType.Yoyo);
         }
         else
         {
            _clicked = false;
            transform.DOScale(Vector3.one, 0.2f);
         }
      }
   }

   public void LockEvent(bool locked)
   {
       _canClick = !locked;
   }

   public void ResetTarget()
   {
       transform.DOKill();
       transform.localScale = Vector3.one;
       _clicked = false;
   }

   private TargetColor StringToTargetColor()
   {
        // Takes the text before the first underscore, so a string form starting "red_apple" gives
        // "red", which maps to Red; an unknown prefix throws.
        string colorString = CurrentChild.ToString().Split('_')[0];

        if (colorMap.TryGetValue(colorString, out var targetColor))
        {
            return targetColor;
        }

        throw new ArgumentException($"Unknown color: {colorString}");
    }
}
