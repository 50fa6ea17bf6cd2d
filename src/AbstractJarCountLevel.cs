/*
 * Builds a shelf-counting puzzle: each shelf gets a random number of identical jars, and circle
 * numbers show matching values. The player selects a number, then clicks the paper of the shelf
 * with that many jars. Init must run first, because it draws _indexes, which both SpawnJars and
 * SetupCircleNumbers read. Shelf s shows _indexes[s]+1 jars, and after the circles are shuffled,
 * circle i displays child _indexes[i]. Selection state lives in _selectedNumber and _border. A
 * correct match copies the number onto the paper, hides the circle and blocks input until the
 * tween's CheckForEnd, which finishes the level once every circle is hidden.
 */
using System;
using System.Linq;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using Random = UnityEngine.Random;

public class AbstractJarCountLevel : AbstractJarFruitLevel
{
    [Header("Prefab & Parenting")] [SerializeField]
    private ObjectSequence jarSequence;

    [SerializeField] private ObjectSequence[] circleNumbers;
    [SerializeField] private GameObject[] papers;
    [SerializeField] private Transform parent;

    [Header("Layout")] [SerializeField] private int countPerShelf = 5;
    [SerializeField] private float startX = -7.5f;
    [SerializeField] private float endX = 1f;
    [SerializeField] private float[] shelfY = { 4.0f, 1.413333f, -1.173333f, -3.76f };

    private bool _canClick = true;
    private GameObject _border;
    private ObjectSequence _selectedNumber;

    /// <summary>
    /// _fruitJarRandomizer picks which child of jarSequence a whole shelf uses, and
    /// _countRandomizer picks each shelf's jar count minus one.
    /// </summary>
    private Randomizer _fruitJarRandomizer;
    private Randomizer _countRandomizer;
    /// <summary>
    /// _indexes[s] is one less than the jar count of shelf s and is also the child index shown by
    /// one circle, which is what lets a number match a shelf.
    /// </summary>
    private int[] _indexes;
    /// <summary>
    /// Paper whose last answer was wrong; it is cleared by a correct answer or by selecting a
    /// number.
    /// </summary>
    private GameObject _lastClickedPaper;

    public override void Init()
    {
        base.Init();
        _countRandomizer = new Randomizer(0, 4, false);
        _fruitJarRandomizer = new Randomizer(jarSequence.children, false);
        // Exactly four draws, one per default shelf. Shelves beyond these fall back to a full
        // shelf in SpawnJars, and circleNumbers may hold no more than four entries.
        _indexes = new[] { _countRandomizer.getRandom(false), _countRandomizer.getRandom(false), _countRandomizer.getRandom(false), _countRandomizer.getRandom(false) };

        // SpawnJars and SetupCircleNumbers both read _indexes, so they must follow the line above.
        SpawnJars();
        SetupCircleNumbers();
        SetupPapers();
    }

    private void SetupCircleNumbers()
    {
        // Shuffling before assignment puts each value at a random circle position, while the set
        // of values still equals the shelves' set.
        ArrayUtils.randomize(ref circleNumbers);

        for (var i = 0; i < circleNumbers.Length; i++)
        {
            var cn = circleNumbers[i];
            cn.setCurrentChildIndex(_indexes[i]);
            cn.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnCircleNumberClick;
        }
    }


    private void SetupPapers()
    {
        foreach (var paper in papers)
        {
            paper.AddComponent<MouseEventSystem>().MouseEvent += OnPaperClick;
        }
    }


    private void OnPaperClick(GameObject target, MouseEventType type)
    {
        // A repeated press on the paper that just got a wrong answer is ignored, so the same
        // mistake does not cost twice in a row; a new selection clears it.
        if (type == MouseEventType.DOWN && _canClick)
            if (_lastClickedPaper && _lastClickedPaper == target)
                return;
            else if (!_selectedNumber)
            {
                return;
            }
            else
            {
                // Papers must be ordered like the shelves: paper index i is checked against the
                // group named Shelf_{i+1}_Group.
                var paperIndex = Array.IndexOf(papers, target);
                var jarsOnShelf = GetActiveJarsOnShelf(paperIndex);
                // The displayed value is the child index plus one, e.g. child 2 reads as three and
                // matches a shelf with three active jars.
                var childIndex = _selectedNumber.CurrentChildIndex + 1;
                if (childIndex == jarsOnShelf)
                {
                    _lastClickedPaper = null;
                    Debug.Log($"Correct! Shelf {paperIndex + 1} has {jarsOnShelf} jars.");
                    CleanUp(_selectedNumber, target);
                }
                else
                {
                    _lastClickedPaper = target;
                    Debug.Log(
                        $"Incorrect! Shelf {paperIndex + 1} has {jarsOnShelf} jars, but you clicked {childIndex}.");
                }

                // Reported for both outcomes, after the local state above has been updated.
                OnOnMatch(childIndex == jarsOnShelf, typeof(AbstractJarCountLevel));
            }
    }


    private void CleanUp(ObjectSequence target, GameObject paper)
    {
        // Input stays blocked until the placement tween finishes and CheckForEnd reopens it.
        _canClick = false;
        if (_border != null)
        {
            Destroy(_border);
            _selectedNumber = null;
        }

        // Unsubscribing locks this paper, so a solved shelf can't be answered again.
        paper.GetComponent<MouseEventSystem>().MouseEvent -= OnPaperClick;


        // Copies the number's current child at the circle's position, then parents it to the paper
        // at unit local scale and slides it to the paper's centre.
        var instance = Instantiate(target.CurrentChild, target.transform.position, Quaternion.identity);
        instance.transform.SetParent(paper.transform);
        instance.transform.localScale = Vector3.one;

        paper.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.25f);
        // CheckForEnd runs only after this 0.25 s move, so by then the circle hidden below already
        // counts as used.
        instance.transform.DOLocalMove(Vector3.zero, 0.25f).OnComplete(CheckForEnd);

        target.gameObject.SetActive(false);
    }

    private void CheckForEnd()
    {
        // CleanUp hides a circle once it is placed, so the level ends when every number has been
        // matched.
        var allInactive = circleNumbers.All(cn => !cn.gameObject.activeSelf);
        if (allInactive)
        {
            Debug.Log("All numbers matched with jars! Level complete.");
            OnOnLevelComplete();
        }
        else
        {
            _canClick = true;
        }
    }


    private int GetActiveJarsOnShelf(int paperShelfIndex)
    {
        // Falls back to Root's transform the same way SpawnJars does, so both look under the same
        // parent.
        var group = parent != null ? parent : Root.transform;
        // Counts active children only: every shelf holds totalSpots jars, but the slots past the
        // drawn count are inactive.
        var count = 0;
        // find the child transform for this shelf (names used in SpawnJars: "Shelf_{i+1}_Group")
        foreach (Transform child in group)
            if (child.name.StartsWith($"Shelf_{paperShelfIndex + 1}_Group"))
                foreach (Transform jar in child)
                    if (jar.gameObject.activeSelf)
                        count++;

        return count;
    }

    private void OnCircleNumberClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && _canClick)
        {
            // Every accepted press is reported through OnOnClick, whether it selects or deselects.
            OnOnClick();
            // Pressing the selected number again deselects it, and the border's tweens are killed
            // before it is destroyed.
            if (_selectedNumber == target)
            {
                if (_border)
                {
                    _border.transform.DOKill();
                    Destroy(_border);
                    _selectedNumber = null;
                }
            }
            else
            {
                SelectNumber(target);
            }
        }
    }


    private void SelectNumber(ObjectSequence target)
    {
        _selectedNumber = target;
        // A new selection clears the paper block, so the same paper can be tried again with
        // another number.
        _lastClickedPaper = null;
        CreateBorder(target.gameObject);
    }

    private void CreateBorder(GameObject target)
    {
        // Only one border exists at a time; it follows the selection.
        if (_border != null)
        {
            Destroy(_border);
        }

        // The border is a child at the number's position, drawn with the number's sprite, scaled
        // to 1.2, tinted black, on sorting order 10.
        _border = new GameObject("Border");
        _border.transform.SetParent(target.transform, false);
        _border.transform.localPosition = Vector3.zero;
        _border.transform.localScale = Vector3.one * 1.2f;

        var borderRenderer = _border.AddComponent<SpriteRenderer>();
        borderRenderer.sprite = target.GetComponent<SpriteRenderer>().sprite;
        borderRenderer.color = Color.black;
        borderRenderer.sortingOrder = 10;

        // Pops the border in from zero to the same 1.2 scale set above.
        _border.transform.DOScale(1.2f, 0.15f).From(0f).SetEase(Ease.OutBack);
    }

    private void SpawnJars()
    {
        if (jarSequence == null)
        {
            Debug.LogError("[JarCountLevel] jarSequence prefab is not assigned.");
            return;
        }

        // _indexes is filled in Init, so a call made before Init logs an error and spawns nothing.
        if (_indexes == null || _indexes.Length == 0)
        {
            Debug.LogError(
                "[JarCountLevel] _indexes not initialized. Make sure Init() ran before SpawnJars().");
            return;
        }

        if (_indexes.Length < shelfY.Length)
            Debug.LogWarning(
                "[JarCountLevel] _indexes has fewer entries than shelves; extra shelves will default to full count.");

        var parentTransform = parent != null ? parent : Root.transform;
        // At least two spots keep the divisor below above zero. With the defaults there are 5
        // spots and a step of (1 - -7.5)/4 = 2.125, so jars sit at x = -7.5, -5.375, -3.25, -1.125
        // and 1.
        var totalSpots = Mathf.Max(2, countPerShelf);
        var step = (endX - startX) / (totalSpots - 1);

        for (var shelf = 0; shelf < shelfY.Length; shelf++)
        {
            var y = shelfY[shelf];

            var group = new GameObject($"Shelf_{shelf + 1}_Group").transform;
            group.SetParent(parentTransform, false);
            // The group sits at the shelf height, and the jars below get world positions, so their
            // placement does not depend on the group's offset.
            group.position = new Vector3(0f, y);

            // Build visibility mask for this shelf: number of active slots:
            var active = shelf < _indexes.Length
                ? Mathf.Clamp(_indexes[shelf] + 1, 0, totalSpots)
                : totalSpots;
            // One jar variant per shelf: every jar on this shelf gets the same child index.
            var sequenceChildIndex = _fruitJarRandomizer.getRandom(false);

            // Spawn jars corresponding to this shelves index
            for (var slot = 0; slot < totalSpots; slot++)
            {
                var x = startX + step * slot;
                var pos = new Vector3(x, y, 0f);

                // All totalSpots jars are created. For example, with _indexes[shelf] = 2, active
                // is 3, so slots 0-2 are shown and slots 3-4 stay as inactive children.
                var jarInst = Instantiate(jarSequence, pos, Quaternion.identity, group);
                jarInst.setCurrentChildIndex(sequenceChildIndex);
                jarInst.name = $"Jar_{slot + 1}";
                // Turn on jars in the 'active' prefix
                var isActive = slot < active;
                jarInst.gameObject.SetActive(isActive);
            }
        }
    }
}
