/*
 * Runs a bottle-assembly puzzle. Each spawned bottle's "sprite" children become hidden slots, and
 * a visible copy of each slot is scattered on the board. The player selects a copy and clicks the
 * slot with the matching name: a match flies the copy in and reveals the slot, and a wrong slot
 * costs a life. Finished bottles show their full art, and once every bottle of a question is done,
 * the next question is built behind a fade. Level 1 has one bottle per question and level 2 has
 * two; finishing level 2 calls die(1), and losing all lives calls die(0).
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;

public class PerfumeBottleGame : MainGameScript
{
    [SerializeField] private LifeHUD lifeHUD;
    public AudioClip goodFX, clickFX, flyFX, badFX;
    [ReadOnly] public bool canClick;
    private int questionsPerLevel = 2;
    public ParticleSystemCleaner goodEffectPrefab;
    public GameObject[] bottlePrefabs;
    public Transform spawnPoints, upperLimit, bottleLimitLeft, bottleLimitRight, lowerLimit;
    public int currentLevel = 1;
    [ReadOnly] public int asked;
    private int completedBottles = 0;

    public GameObject[] currentBottles;
    private Randomizer bottleRandom;
    public float minDistance = 1;

    /// <summary>
    /// assembledPieces and visiblePieces hold the hidden slots and their scattered copies;
    /// positions holds the copies' spots, which checkRange uses to keep them apart.
    /// </summary>
    private List<GameObject> assembledPieces, visiblePieces;
    private List<Vector3> positions;
    private GameObject selectedVisiblePiece;
    private SelectableGameObject currentSelected;

    private SoundManager sManager;
    private SoundClip badFXClip, goodFXClip, clickFXClip, flyFXClip;

    /// <summary>
    /// Slots clicked wrongly since the last click on a scattered copy; each one costs a life only
    /// once.
    /// </summary>
    private List<GameObject> badClicks;

    private FadeScreen _fadeScreen;

    
    // Start is called before the first frame update
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        flyFXClip = sManager.addSound(flyFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        bottleRandom = new Randomizer(0, bottlePrefabs.Length - 1);
        // The fade screen starts invisible. Each later question is built when a fade-in-out has
        // fully covered the screen, so the board swap happens hidden.
        _fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, nameof(FadeScreen));
        _fadeScreen.FadeEvent += OnFade;

        putQ();
    }

    void OnFade(FadeScreen target, FadeState state)
    {
        if (state == FadeState.FULLY_VISIBLE)
        {
            putQ();
        }
    }

    void putQ()
    {
        // Bottles left from the previous question are destroyed before the new board is built.
        if (currentBottles != null)
        {
            foreach (var b in currentBottles)
            {
                Destroy(b);
            }

            currentBottles = null;
        }

        if (currentLevel == 1)
        {
            currentBottles = new GameObject[1];
        }
        else
        {
            currentBottles = new GameObject[2];
        }

        completedBottles = 0;
        visiblePieces = new List<GameObject>();
        assembledPieces = new List<GameObject>();
        positions = new List<Vector3>();
        for (int i = 0; i < currentBottles.Length; i++)
        {
            // Bottle i is placed at child i of the spawn group for the current level, so group
            // currentLevel - 1 needs at least as many children as the level has bottles.
            currentBottles[i] = Instantiate(bottlePrefabs[bottleRandom.getRandom()],
                spawnPoints.GetChild(currentLevel - 1).GetChild(i).position,
                Quaternion.identity);

            foreach (Transform c in currentBottles[i].transform)
            {
                // Only children whose names start with "sprite" become pieces; other children,
                // such as "contour" and "bottle", are left as they are.
                if (c.name.StartsWith("sprite"))
                {
                    var selectable = Instantiate(c.gameObject);
                    // The copy takes the slot's exact name, without the "(Clone)" suffix
                    // Instantiate adds, because assembledPieceClicked matches pieces by name.
                    selectable.name = c.gameObject.name;
                    visiblePieces.Add(selectable);
                    c.gameObject.GetComponent<SpriteRenderer>().enabled = false;

                    assembledPieces.Add(c.gameObject);

                    bool found = false;
                    int numIter = 10000;
                    Vector3 wantedPos = Vector3.zero;


                    // Random points between upperLimit and lowerLimit are drawn until checkRange
                    // accepts one or 10000 tries are used up; in the latter case the last point
                    // drawn is used anyway.
                    while (!found && numIter > 0)
                    {
                        numIter--;
                        wantedPos = new Vector3(Random.Range(upperLimit.position.x, lowerLimit.position.x),
                            Random.Range(upperLimit.position.y, lowerLimit.position.y));
                        found = checkRange(wantedPos);
                    }

                    if (numIter <= 0)
                    {
                        Debug.Log("Force quit cycle!!!");
                    }

                    positions.Add(wantedPos);
                    selectable.transform.position = wantedPos;
                    // Clicks on the hidden slot go to assembledPieceClicked, and clicks on the
                    // copy go to visiblePieceClicked.
                    c.gameObject.AddComponent<MouseEventSystem>().MouseEvent += assembledPieceClicked;
                    selectable.AddComponent<SelectableMouseEvent>().MouseEvent += visiblePieceClicked;
                }
            }
        }

        canClick = true;
        asked++;
    }

    void visiblePieceClicked(SelectableGameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick && target.Selectable)
        {
            // Every valid click on a scattered copy clears badClicks, so wrong slots can cost
            // lives again for the new selection.
            badClicks = new List<GameObject>();
            // With nothing selected, the target is selected and raised to Foreground8. Clicking
            // the selected copy again deselects it, and clicking another copy moves the selection
            // there, returning the old copy to Foreground7.
            if (currentSelected == null)
            {
                sManager.Play(clickFXClip);
                currentSelected = target;
                currentSelected.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground8";
                currentSelected.selected = true;
            }
            else
            {
                currentSelected.selected = false;
                currentSelected.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground7";

                if (currentSelected != target)
                {
                    currentSelected = target;
                    currentSelected.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground8";
                    currentSelected.selected = true;
                }
                else
                {
                    currentSelected = null;
                }
            }
        }
    }

    void assembledPieceClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick && currentSelected != null)
        {
            // A match needs the slot and the selected copy to share a name. The copy is made
            // unselectable at once, so it cannot be picked during its flight.
            if (target.name == currentSelected.name)
            {
                sManager.Play(flyFXClip);
                currentSelected.Selectable = false;
                StartCoroutine(doFly(target, currentSelected));
                currentSelected = null;
            }
            else
            {
                // Each wrong slot costs a life only once per selection. When lifeHUD reports no
                // lives left, clicks stop and die(0) is called.
                if (!badClicks.Contains(target))
                {
                    //refuseMove
                    badClicks.Add(target);
                    badFXClip.Play();
                    //decrements the life
                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        Debug.Log("END GAME BAD!");
                        canClick = false;
                        die(0);
                    }
                }
            }
        }
    }

    public IEnumerator doFly(GameObject targetChild, SelectableGameObject selection)
    {
        // The copy tweens onto the slot over 0.5 s. The tween is killed before the copy is
        // destroyed, and then the slot's own sprite is shown.
        selection.transform.DOMove(targetChild.transform.position, 0.5f);
        yield return new WaitForSeconds(0.5f);
        selection.transform.DOKill();
        Destroy(selection.gameObject);
        targetChild.GetComponent<SpriteRenderer>().enabled = true;

        // The bottle is complete only when every "sprite" child of the slot's parent has its
        // renderer enabled.
        bool completed = true;
        var parent = targetChild.transform.parent.gameObject;
        foreach (Transform c in parent.transform)
        {
            if (c.name.StartsWith("sprite") && !c.gameObject.GetComponent<SpriteRenderer>().enabled)
            {
                completed = false;
                break;
            }
        }

        if (completed)
        {
            // A complete bottle replaces its slots and its "contour" child with the "bottle"
            // child's sprite.
            foreach (Transform c in parent.transform)
            {
                if (c.name.StartsWith("sprite"))
                {
                    Destroy(c.gameObject);
                }
            }

            Destroy(parent.transform.Find("contour").gameObject);
            parent.transform.Find("bottle").GetComponent<SpriteRenderer>().enabled = true;
            completedBottles++;
            sManager.Play(goodFXClip);
            ParticleSystemCleaner goodEffect =
                Instantiate(goodEffectPrefab, parent.transform.position, Quaternion.identity);
            //se ultima botelha entao ver se e ultima pergunta ou nao
            if (completedBottles == currentBottles.Length)
            {
                Debug.Log("All bottles complete!");
                // After the last bottle, clicks stop, and questionComplete waits for this bottle's
                // good effect to finish.
                canClick = false;
                goodEffect.ParticleSystemDone += questionComplete;
            }
            else
            {
                Debug.Log("A bottle is complete, but one still remains");
            }
        }
    }

    void questionComplete(ParticleSystemEvent target)
    {
        // In level 1, the first question leaves asked at 1 and just fades to a new question; the
        // second leaves asked at 2, which resets asked and moves to level 2. Two level 2 questions
        // raise currentLevel to 3, which ends the game with die(1).
        if (asked >= questionsPerLevel)
        {
            asked = 0;
            currentLevel++;
            if (currentLevel > 2)
            {
                //end game
                Debug.Log("end game good!");
                canClick = false;
                die(1);
            }
            else
            {
                Debug.Log("Level finished, creating new level!");
                _fadeScreen.FadeInOut(0.7f, 0.5f);
            }
        }
        else
        {
            Debug.Log("Completed one question, moving on");
            _fadeScreen.FadeInOut(0.7f, 0.5f);
        }
    }

    private bool checkRange(Vector3 newPosition)
    {
        // A point is rejected if it lies inside the rectangle with bottleLimitLeft as its top-left
        // corner and bottleLimitRight as its bottom-right corner.
        if (newPosition.x > bottleLimitLeft.transform.position.x &&
            newPosition.x < bottleLimitRight.transform.position.x &&
            newPosition.y < bottleLimitLeft.transform.position.y &&
            newPosition.y > bottleLimitRight.transform.position.y)
        {
            return false;
        }

        // A point closer than minDistance to any copy already placed in this question is also
        // rejected.
        foreach (var p in positions)
        {
            if (Vector3.Distance(newPosition, p) < minDistance)
            {
                return false;
            }
        }

        return true;
    }
}
