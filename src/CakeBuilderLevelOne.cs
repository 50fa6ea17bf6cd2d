/*
 * Builds a cake in turns: the player is asked for a cake base, then for a spread, alternately,
 * until the base at index 0 is placed. _highestCakeBaseIndex holds the layer wanted now. It starts
 * at 4 and drops by one with each correct spread, which also fills cakeSpreads at the new index.
 * Each request goes out through OnAsk and each press through OnClick. The _askForLayer and
 * _askForSpread flags stop clicks on the wrong kind of object from counting.
 */
using System;
using System.Linq;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;

public class CakeBuilderLevelOne : AbstractCakeLevel
{
    /// <summary>
    /// The layer wanted next; it also indexes cakeLayers and cakeSpreads, so it must stay within
    /// both arrays.
    /// </summary>
    [SerializeField] private int _highestCakeBaseIndex = 4;

    [SerializeField] private GameObject[] cakeLayers;
    [SerializeField] private ObjectSequence[] cakeSpreads;
    [SerializeField] private GameObject[] leftCakeSpreads;
    [SerializeField] private ObjectSequence[] bottomCakeLayers;
    private bool _askForLayer = true;
    private bool _askForSpread = true;

    private Randomizer _cakeLayerRandomizer;
    private Randomizer _cakeSpreadRandomizer;
    private int _askedCakeSpreadIndex;

    public override event Action LevelCompleted;
    public override event Action<bool> OnClick;
    public override event Action<int, int> OnAsk;
    /// <summary>
    /// This auto-property has its own backing field, so it starts false and clicks are ignored
    /// until the game sets it to true.
    /// </summary>
    public override bool CanClick { get; set; }

    public override void Show()
    {
        base.Show();
        _cakeLayerRandomizer = new Randomizer(cakeLayers, false);
        _cakeSpreadRandomizer = new Randomizer(leftCakeSpreads, false);
        RandomizeCakeBase();
        AskForLayer();
    }

    public override void Hide()
    {
        base.Hide();
    }

    private void RandomizeCakeBase()
    {
        foreach (var layer in bottomCakeLayers)
        {
            // Each base shows a cakeLayers index drawn from the randomizer, and a base is correct
            // when that index equals _highestCakeBaseIndex.
            layer.setCurrentChildIndex(_cakeLayerRandomizer.getRandom(false));
            layer.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnCakeBaseClick;
        }

        foreach (var spread in leftCakeSpreads)
        {
            spread.AddComponent<MouseEventSystem>().MouseEvent += OnCakeSpreadClick;
        }
    }
    
    private void AskForLayer()
    {
        _askForLayer = true;
        _askForSpread = false;
        // A base turns inactive once it is placed, so the first request passes 0 as the cake clip
        // index and every later request passes 1.
        var anyBaseUsed = bottomCakeLayers.Any(e => !e.gameObject.activeSelf);
        OnAsk?.Invoke(anyBaseUsed ? 1 : 0, 0);
       
    }

    private void AskForSpread()
    {
        _askForLayer = false;
        _askForSpread = true;
        // The asked index is a position in leftCakeSpreads, and a click matches only if the
        // clicked object's name parses to that position.
        _askedCakeSpreadIndex = _cakeSpreadRandomizer.getRandom(false);
        OnAsk?.Invoke(_askedCakeSpreadIndex, 1);
    }

    private void OnCakeSpreadClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && CanClick && _askForSpread)
        {
            // int.Parse throws unless the object's name is a plain integer, so the spread objects
            // must be named by number.
            var childIndex = int.Parse(target.name);
            OnClick?.Invoke(childIndex == _askedCakeSpreadIndex);
            if (childIndex == _askedCakeSpreadIndex)
            {
                Debug.Log("Clicked on a correct cake spread: " + childIndex);
                // Decrementing first means the spread after base 4 lands in cakeSpreads[3] and the
                // next base wanted is 3; the last spread lands in cakeSpreads[0], just before base
                // 0.
                _highestCakeBaseIndex--;
                cakeSpreads[_highestCakeBaseIndex].gameObject.SetActive(true);
                cakeSpreads[_highestCakeBaseIndex].setCurrentChildIndex(childIndex);
                AskForLayer();
            }
            else
            {
                Debug.Log("Clicked on a wrong cake spread: " + childIndex);
                return;
            }
        }
    }


    private void OnCakeBaseClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && CanClick && _askForLayer)
        {
            // The result is reported before any state change, for right and wrong presses alike; a
            // wrong press changes nothing else.
            OnClick?.Invoke(_highestCakeBaseIndex == target.CurrentChildIndex);
            if (_highestCakeBaseIndex == target.CurrentChildIndex)
            {
                Debug.Log("Clicked on a correct cake base: " + target.CurrentChildIndex);
                // The used base is hidden, and AskForLayer reads that to choose the follow-up
                // clip.
                target.gameObject.SetActive(false);
                cakeLayers[target.CurrentChildIndex].SetActive(true);
                // Index 0 is the last layer, so placing it ends the level instead of asking for
                // another spread.
                if (_highestCakeBaseIndex > 0)
                {
                    AskForSpread();
                }
                else
                {
                    CanClick = false;
                    Debug.Log("Level completed!");
                    LevelCompleted?.Invoke();
                }
            }
            else
            {
                Debug.Log("Clicked on a wrong cake base: " + target.CurrentChildIndex);
                return;
            }
        }
    }
}
