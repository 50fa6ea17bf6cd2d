/*
 * Runs a syllable-counting round: an element is shown and its audio played, the player drops one
 * crystal into a wagon per syllable, then presses check. Start builds the element pool from a
 * random subset of the hierarchy under elementSequence and wires the buttons and train events. A
 * correct count moves the train, and a wrong count costs a life. _canClick gates input while audio
 * or crystal animations run.
 */
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class TrainSylableCountGame : MainGameScript
{
    [SerializeField] private LifeHUD lifeHUD;
    [SerializeField] private Train train;
    [SerializeField] private ObjectSequence elementSequence;
    [SerializeField] private ObjectSequence semafor;

    [SerializeField] private AudioClip clickSFX;
    [SerializeField] private AudioClip goodSFX;
    [SerializeField] private AudioClip badSFX;

    [SerializeField] private SoundMap[] soundMaps;

    [FormerlySerializedAs("diamantPrefab")]
    [SerializeField] private ObjectSequence crystalPrefab;
    [FormerlySerializedAs("diamantSpawnPoint")]
    [SerializeField] private Transform crystalSpawnPoint;
    [SerializeField] private GameObject checkButton;
    [SerializeField] private GameObject relistenButton;
    [SerializeField] private GameObject resetButton;

    [SerializeField] private int groupsToSelect;
    [SerializeField] private int childrenPerGroup;

    private Randomizer elementRandomizer;
    /// <summary>
    /// Chosen group transforms mapped to the element transforms picked from each group; filled once
    /// in Start.
    /// </summary>
    private Dictionary<Transform, List<Transform>> randomSelection;
    /// <summary>
    /// Serialized, so entries set in the inspector stay and the picked elements are appended after
    /// them.
    /// </summary>
    [SerializeField] private List<CrystalElement> selectedElements;
    
    SoundManager _soundManager;
    
    SoundClip _clickSFX;
    SoundClip _goodSFX;
    SoundClip _badSFX;

    CrystalElement selectedElement;
    
    int siblingIndex;
    
    /// <summary>
    /// Set while input is allowed; cleared during audio playback, crystal flights and after a
    /// correct answer.
    /// </summary>
    private bool _canClick;

    private void Start()
    {
        
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();
        
        _clickSFX = _soundManager.addSound(clickSFX, "SFX");
        _goodSFX = _soundManager.addSound(goodSFX, "SFX");
        _badSFX = _soundManager.addSound(badSFX, "SFX");

        ElementRandomizerHelper elementRandomizerHelper =
            new()
            {
                elementsRoot = this.elementSequence.transform,
                groupsToSelect = this.groupsToSelect,
                childrenPerGroup = this.childrenPerGroup
            };
        
        randomSelection = elementRandomizerHelper.GetRandomizedHierarchy();

        foreach (KeyValuePair<Transform, List<Transform>> group in randomSelection)
        {
            foreach (Transform child in group.Value)
            {
                CrystalElement element = child.GetComponent<CrystalElement>();
                selectedElements.Add(element);
            }
        }

        checkButton.AddComponent<MouseEventSystem>().MouseEvent += Check;
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;
        resetButton.AddComponent<MouseEventSystem>().MouseEvent += DoReset;

        clickedWagons = new List<Wagon>();
        elementRandomizer = new Randomizer(selectedElements, false);
        train.WagonClicked += OnWagonClicked;
        // The flag passed to TrainMove comes back here: true ends the game with die(1), false asks
        // the next element.
        train.OnTrainMoveComplete += (isComplete) =>
        {
            if (isComplete)
            {
                Debug.Log("END GAME GOOD!");
                this.die(1);
                return;
            }

            Ask();
        };
        Ask();
    }

    private void DoRelisten(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (!_canClick) return;
            _soundManager.StopAll();
            _soundManager.CleanUp();
            // Clips are indexed by syllable count minus one, then by the element's position in its
            // group. A three-syllable element that is its group's second child plays
            // soundMaps[2].audioClips[1].
            AudioClip clip = soundMaps[selectedElement.elementSylableCount-1].audioClips[siblingIndex];
            _canClick = false;
            _soundManager.addSound(clip, "SFX").Play().SoundComplete += SoundComplete;
        }
    }

    private void DoReset(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (!_canClick) return;
            // Clears the wagons and the clicked list so each wagon can take a crystal again.
            train.ResetDiamonds();
            clickedWagons = new List<Wagon>();
        }
    }
    private void Check(GameObject target, MouseEventType type)
    {

        if (type == MouseEventType.CLICK)
        {
            if (!_canClick) return;
            int filled = train.GetFilledWagonsCount();
            
            // Success needs exactly one filled wagon per syllable. Input then stays closed until
            // Ask runs after the train's move.
            if (filled == selectedElement.elementSylableCount)
            {
                _canClick = false;
                _goodSFX.Play();
                Debug.Log("GOOD!");
                semafor.setCurrentChildIndex(1);

                Destroy(selectedElement.gameObject);
                this.clickedWagons = new List<Wagon>();
                // The argument is true when the randomizer has no numbers left, which makes the
                // completion handler end the game.
                this.train.TrainMove(!elementRandomizer.randomRule.hasNumbersLeft());
            }
            else
            {
                // A wrong count leaves the wagons as they are. The last life ends the game before
                // the bad sound plays.
                if(lifeHUD.decreaseLifes() <= 0)
                {
                    Debug.Log("END GAME BAD!");
                    die(0); 
                    return;
                }

                _badSFX.Play();
                Debug.Log($"BAD! Expected: {selectedElement.elementSylableCount}, Got: {filled}");
            }
        }
    }

    void Ask()
    {
        // Removes a leftover copy; a copy already destroyed by Check tests false here.
        if(selectedElement)
            Destroy(selectedElement.gameObject);
        semafor.setCurrentChildIndex(0);
        // getRandom picks an index into selectedElements, and the element's sibling index is
        // stored for the audio lookup.
        Transform childRoot = selectedElements[elementRandomizer.getRandom(false)].transform;
        siblingIndex = childRoot.GetSiblingIndex();
        // A copy is spawned at the original's position, so destroying it later leaves the pooled
        // original in place.
        selectedElement = Instantiate(selectedElements[elementRandomizer.randomRule.getLastBlock()], childRoot.position, Quaternion.identity);
        selectedElement.transform.DOScale(1, 0.25f).From(0).SetEase(Ease.OutBounce);
        selectedElement.gameObject.SetActive(true);
        Debug.Log($"Selected element: {selectedElement.name} with syllable count: {selectedElement.elementSylableCount}");
        // Opened here only so the guard in DoRelisten passes; DoRelisten closes input again until
        // the clip ends.
        _canClick = true;
        DoRelisten(null, MouseEventType.CLICK);
    }

    private void SoundComplete(AudibleSound sound)
    {
        _canClick = true;
    }

    List<Wagon> clickedWagons;
    void OnWagonClicked(Wagon wagon)
    {
        // Each wagon takes one crystal per round; clickedWagons is cleared on reset and on a
        // correct answer.
        if (!_canClick || clickedWagons.Contains(wagon)) return;

        clickedWagons.Add(wagon);

        _clickSFX.Play();

        _canClick = false;
        ObjectSequence crystal = Instantiate(crystalPrefab, crystalSpawnPoint.position, Quaternion.identity);
        wagon.AddCrystal(crystal.gameObject);
        train.LockWagonsClick(true);
        crystal.setRandomCurrentChildIndex();
        // Jumps to two units above the wagon in half a second, then drops to 0.75 above. Sorting
        // order -1 draws the crystal behind sprites with a higher order.
        crystal.transform.DOJump(new Vector3(wagon.transform.position.x, wagon.transform.position.y + 2,wagon.transform.position.z), 2.5f, 1, 0.5f)
            .SetEase(Ease.Linear).OnComplete(() =>
            {
                crystal.CurrentChild.GetComponent<SpriteRenderer>().sortingOrder = -1;
                crystal.transform.DOMove(new Vector3(wagon.transform.position.x, wagon.transform.position.y + .75f,0), 0.25f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // Wagon clicks and the buttons reopen only once the crystal has landed.
                    train.LockWagonsClick(false);
                    _canClick = true;
                });
            });
    }

    [System.Serializable]
    class SoundMap
    {
        public AudioClip[] audioClips;
    }

    private class ElementRandomizerHelper
    {
        public Transform elementsRoot;
        public int groupsToSelect = 2;
        public int childrenPerGroup = 2;

        /// <summary>
        /// Example: five groups under the root, with groupsToSelect 2 and childrenPerGroup 3, give
        /// two random groups with up to three random children each. A group with only two children
        /// keeps both.
        /// </summary>
        public Dictionary<Transform, List<Transform>> GetRandomizedHierarchy()
        {
            Dictionary<Transform, List<Transform>> result = new Dictionary<Transform, List<Transform>>();

            // Trova i tutti figli del root
            List<Transform> topLevelChildren = new List<Transform>();
            foreach (Transform child in elementsRoot)
            {
                topLevelChildren.Add(child);
            }

            Shuffle(topLevelChildren);

            int groupCount = Mathf.Min(this.groupsToSelect, topLevelChildren.Count);
            for (int i = 0; i < groupCount; i++)
            {
                Transform group = topLevelChildren[i];
                List<Transform> children = new List<Transform>();

                foreach (Transform child in group)
                {
                    children.Add(child);
                }

                Shuffle(children);
                int childCount = Mathf.Min(this.childrenPerGroup, children.Count);
                List<Transform> selectedChildren = new List<Transform>();

                for (int j = 0; j < childCount; j++)
                {
                    selectedChildren.Add(children[j]);
                }

                result.Add(group, selectedChildren);
            }

            return result;
        }

        /// <summary>
        /// In-place Fisher–Yates shuffle; integer Random.Range excludes its upper bound, so rand
        /// falls between i and Count - 1.
        /// </summary>
        static void Shuffle<T>(List<T> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                int rand = Random.Range(i, list.Count);
                (list[i], list[rand]) = (list[rand], list[i]);
            }
        }
    }
}
