/*
 * Runs a free decorating step: picking a decoration makes a clone follow the cursor, and clicking
 * the cake drops a copy there as a child of the cake. Show wires the handlers and must run before
 * clicks work, since CanClick starts false. _selectedDecoration is the held clone, and
 * usedDecorations lists the placed copies that reset removes. The done button ends the level once
 * the cake has at least one child.
 */
using System;
using System.Collections.Generic;
using EduUtils.Common;
using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

public class CakeBuilderLevelTwo : AbstractCakeLevel
{
    [SerializeField] private GameObject cake;
    [SerializeField] private GameObject[] cakeDecorations;
    [SerializeField] private GameObject doneButton;
    [SerializeField] private GameObject resetButton;
    private GameObject _selectedDecoration;
    private List<GameObject> usedDecorations;

    /// <summary>
    /// Counts every child of the cake, not only the entries of usedDecorations.
    /// </summary>
    private int _placedDecorationsCount => cake.transform.childCount;


    public override event Action LevelCompleted;
    public override event Action<bool> OnClick;
    public override event Action<int, int> OnAsk;
    public override bool CanClick { get; set; }

    public override void Show()
    {
        base.Show();
        foreach (var decoration in cakeDecorations)
            decoration.AddComponent<MouseEventSystem>().MouseEvent += OnDecorationClick;
        cake.AddComponent<MouseEventSystem>().MouseEvent += OnCakeClick;
        doneButton.AddComponent<MouseEventSystem>().MouseEvent += OnDoneButtonClick;
        resetButton.AddComponent<MouseEventSystem>().MouseEvent += OnResetButtonClick;
        usedDecorations = new List<GameObject>();
        CanClick = true;
    }

    private void OnDoneButtonClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && CanClick)
        {
            // Done is ignored until something sits on the cake.
            if (_placedDecorationsCount == 0)
                return;
            Debug.Log("Level done!");
            CanClick = false;
            // Drops a clone that is still held at the cursor.
            if (_selectedDecoration)
                Destroy(_selectedDecoration);
            LevelCompleted?.Invoke();
        }
    }

    private void OnResetButtonClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && CanClick)
        {
            if (_selectedDecoration)
                Destroy(_selectedDecoration);
            foreach (var decoration in usedDecorations)
                if (decoration != null)
                    Destroy(decoration);

            // Starts a fresh list once the placed copies and the held clone have been destroyed
            // above.
            usedDecorations = new List<GameObject>();
        }
    }

    private void OnCakeClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && CanClick && _selectedDecoration)
        {
            var mousePos = Input.mousePosition;
            // Setting z to minus the camera's z gives the distance to the z = 0 plane, so
            // ScreenToWorldPoint returns a point on that plane; e.g. a camera at z -10 gives z 10.
            mousePos.z = -EDUCam.Instance.attachedCamera.transform.position.z;
            var newDecoration = Instantiate(_selectedDecoration, EDUCam.Instance.attachedCamera.ScreenToWorldPoint(mousePos),
                Quaternion.identity);
            newDecoration.transform.SetParent(target.transform);
            usedDecorations.Add(newDecoration);
            // The held clone is destroyed after one placement, so each decoration needs a new
            // pick.
            Destroy(_selectedDecoration);
            OnClick?.Invoke(true);
        }
    }

    private void OnDecorationClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && CanClick)
        {
            // A press while a clone is held drops it instead of swapping it for the new
            // decoration.
            if (_selectedDecoration)
            {
                Destroy(_selectedDecoration);
            }
            else
            {
                // The clone starts at (-20, -20) until Update moves it to the cursor. Its handler
                // and collider are removed so it doesn't catch the presses meant for the cake, and
                // placed copies inherit this.
                _selectedDecoration = Instantiate(target,
                    new Vector3(-20, -20), Quaternion.identity);
                Destroy(_selectedDecoration.GetComponent<MouseEventSystem>());
                Destroy(_selectedDecoration.GetComponent<BoxCollider2D>());
            }
        }
    }

    private void Update()
    {
        // Runs each frame while a clone is held, using the same screen-to-world conversion as
        // OnCakeClick.
        if (_selectedDecoration)
        {
            var mousePos = Input.mousePosition;
            mousePos.z = -EDUCam.Instance.attachedCamera.transform.position.z;
            _selectedDecoration.transform.position = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(mousePos);
        }
    }
}
