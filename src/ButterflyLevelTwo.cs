/*
 * Runs a color-matching level. Each left butterfly part gets a random color and its matching
 * pencil type. The player paints the mirrored right part by picking a pencil and then clicking
 * that right sprite. Right and left sprites are paired by array index, so both arrays must line
 * up. A correct pencil copies the left part's color and raises OnClick(true, false), and a wrong
 * one raises OnClick(false, false). The level completes once no right sprite is still white.
 */
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using EduUtils.Events;
using EduUtils.GameUtil;
using UnityEngine;
using EduUtils.Visual.LabelColor;
using JetBrains.Annotations;
using UnityEngine.Scripting;

public class ButterflyLevelTwo: ButterflyAbstractLevel {

    public enum ColorPencilType {
        RED = 0,
        GREEN = 1,
        BLUE = 2,
        YELLOW = 3,
        PURPLE = 4,
        ORANGE = 5,
        PINK = 6,
        /// <summary>
        /// NONE means no pencil is selected. Right-sprite clicks are ignored while it holds.
        /// </summary>
        NONE = 7
    }
    
    [SerializeField]
    private ButterflyLeftPart[] butterflyLeftSprites;
    [SerializeField]
    private SpriteRenderer[] butterflyRightSprites;
    [SerializeField]
    private ColorDefinition[] butterflyColorDefinitions;
    [SerializeField]
    private ColorPencilDefinition[] colorPencilDefinition;
    
    [System.Serializable]
    public class ColorPencilDefinition {
        public ColorPencilType PencilType;
        public SpriteRenderer PencilRenderer;
    }
    
    [System.Serializable]
    public class ColorDefinition {
        public Color Color;
        public ColorPencilType PencilType;
    }
    
    private Randomizer _colorRandomizer;
    [SerializeField] [ReadOnly]
    private ColorPencilType _selectedColorType;
    private Transform _selectedPencilTransform;

    

    public override bool IsCompleted { get; set; }
    
    public override event UnityEngine.Events.UnityAction LevelCompleted;
    public override event UnityEngine.Events.UnityAction<bool, bool> OnClick;
    

    public override void Show() {
        base.Show();

        _selectedColorType = ColorPencilType.NONE;
        _colorRandomizer = new Randomizer(butterflyColorDefinitions, false);
        
        foreach (ColorPencilDefinition colorPencil in colorPencilDefinition) {
            
            colorPencil.PencilRenderer.gameObject.AddComponent<SpriteRendMouseEvent>().MouseEvent += OnPencilClick;
            
        }
        
        foreach (SpriteRenderer rightSprite in butterflyRightSprites) {
            rightSprite.gameObject.AddComponent<SpriteRendMouseEvent>().MouseEvent += OnRightSpriteClick;
        }
        
        ColorLeftSide();
        
    }

    
    
    private void OnPencilClick(SpriteRenderer target, MouseEventType type) {
        
        if (IsCompleted) return;
        
        if (type == MouseEventType.ON_DOWN) {

            OnClick?.Invoke(false, true);
            // DOKill stops any running scale tween before the scale is reset, so an unfinished pop
            // can't overwrite the reset.
            if (_selectedPencilTransform) {
                _selectedPencilTransform.DOKill();
                // Clicking the selected pencil again deselects it.
                if (_selectedPencilTransform == target.transform) {
                    _selectedColorType = ColorPencilType.NONE;
                    _selectedPencilTransform.localScale = Vector3.one;
                    _selectedPencilTransform = null;
                    return;
                }

                _selectedPencilTransform.localScale = Vector3.one;
            }

            _selectedPencilTransform = target.transform;
            _selectedPencilTransform.DOScale(1.2f, 0.2f).SetEase(Ease.OutBack);
            // Maps the clicked renderer back to its definition. On -1 the pencil is still scaled
            // up, but _selectedColorType keeps whatever it already held.
            int index = Array.FindIndex(colorPencilDefinition, def => def.PencilRenderer == target);

            if (index != -1) {
                _selectedColorType = colorPencilDefinition[index].PencilType;
                
            } else {
                Debug.LogWarning("Clicked SpriteRenderer not found in colorPencilDefinition.");
            }
        }

        
    }

    private void OnRightSpriteClick(SpriteRenderer target, MouseEventType type) {
        if (IsCompleted) return;
        if (type == MouseEventType.ON_DOWN) {
            
            if (_selectedColorType == ColorPencilType.NONE) return;
            
            int index = Array.IndexOf(butterflyRightSprites, target);
            Debug.Log(butterflyLeftSprites[index].colorPencilType);
            ColorPencilType requiredColor = butterflyLeftSprites[index].colorPencilType;
            if (requiredColor == _selectedColorType) {
                
                OnClick?.Invoke(true, false);
                
                target.color = butterflyLeftSprites[index].GetComponent<SpriteRenderer>().color;
                // Completion test: any right sprite whose color is still exactly Color.white
                // counts as unpainted, so right sprites must start white.
                bool allPainted = true;
                foreach (SpriteRenderer sr in butterflyRightSprites) {
                    if (sr.color == Color.white) {
                        allPainted = false;
                        break;
                    }
                }

                if (allPainted) {
                    Debug.Log("Level completed!");
                    LevelCompleted?.Invoke();
                }
            }
            else {
                Debug.LogWarning($"Incorrect color selected for sprite at index {index}. Expected: {requiredColor}, but got: {_selectedColorType}");
                
                OnClick?.Invoke(false, false);
            }
        }
    }
    
    private void ColorLeftSide() {
        foreach (ButterflyLeftPart leftPart in butterflyLeftSprites) {
            // Restarts the draw pool once it runs out, so if there are more left parts than color
            // definitions, colors are reused.
            if (!_colorRandomizer.randomRule.hasNumbersLeft()) {
                _colorRandomizer.randomRule.Reset();
            }

            leftPart.GetComponent<SpriteRenderer>().color = butterflyColorDefinitions[_colorRandomizer.getRandom(false)].Color;
            // The pencil type is looked up with the block index the rule reports as last drawn,
            // read right after the color draw above.
            leftPart.colorPencilType = butterflyColorDefinitions[_colorRandomizer.randomRule.getLastBlock()].PencilType;
        }
    }
}
