/*
 * Runs a grid-based collecting game in which the player moves a character one cell at a time with
 * the arrow keys or WASD, picking up bottles and avoiding randomly placed bad objects. Start
 * registers sounds and keys, then PutQ builds the current level by parenting the bottles and bad
 * objects to grid cells. Touching a bottle flies it into the box, and DestroyTarget counts it.
 * Once every bottle of the level is counted, a particle effect leads through GoodEffectDone to the
 * next level, or die(1) follows the last level. Touching a bad object costs a life and sends the
 * character back to its start cell, or calls die(0).
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;
using EduUtils.Data;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.DAO;
using EduUtils.Input;
using EduUtils.GameUtil;
using EduUtils.Common;
using EduUtils.Interface;
using EduUtils.Sound;

public class GatherBottles : MainGameScript
{
    public AudioClip goodFX, boopFX, badFX;

    private SoundManager sManager;
    private SoundClip goodFXClip, boopFXClip, badFXClip;

    public LifeHUD lifeHUD;

    public GameObject[] randomObjectPrefabs;

    public GameObject horik;
    /// <summary>
    /// Current cell of the character. The first index selects the grid row and the second the
    /// column, since grid[x][y] is read that way throughout.
    /// </summary>
    private int horikXCoord;
    public int horikInitialXCoord = 3;
    private int horikYCoord;
    public int horikInitialYCoord;
    private Quaternion originalHorikRotation;

    public Transform boxTransform;

    public MultiDimensionalGameObjectArray[] levels;
    private int currentLevel;
    public GridRep grid;

    private int currentLevelScore;
    private TimeCalculator timeCalc = new TimeCalculator(1, 0.1f);

    /// <summary>
    /// Picks a 1-based sprite variant for each bottle; Start sizes it from the child count of the
    /// first level's first bottle sequence.
    /// </summary>
    private Randomizer rndBottle;

    private List<GameObject> badObjects;

    private bool levelEnd;
    /// <summary>
    /// Number of bottles in the current level; the level ends when currentLevelScore reaches it.
    /// </summary>
    private int goodObjectCount;

    public ParticleSystemCleaner pickupEffectPrefab;
    public ParticleSystemCleaner goodEffectPrefab;

    /// <summary>
    /// Cleared while a move tween runs and restored by CanClick, so a key press can't start a
    /// second move mid-step.
    /// </summary>
    public bool canClick;

    private KeyboardEventSystem keyboard;
    [ReadOnly]public bool moveLeft = false;
    
    [ReadOnly]public bool moveRight = false;
    [ReadOnly]public bool moveUp = false;
    [ReadOnly]public bool moveDown = false;

    // Use this for initialization
    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        boopFXClip = sManager.addSound(boopFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        
        keyboard = KeyboardEventSystem.getInstance();
        
        keyboard.addKey(KeyCode.LeftArrow);
        keyboard.addKey(KeyCode.RightArrow);
        keyboard.addKey(KeyCode.UpArrow);
        keyboard.addKey(KeyCode.DownArrow);

        keyboard.addMap(KeyCode.A, KeyCode.LeftArrow);
        keyboard.addMap(KeyCode.D, KeyCode.RightArrow);
        keyboard.addMap(KeyCode.W, KeyCode.UpArrow);
        keyboard.addMap(KeyCode.S, KeyCode.DownArrow);

        keyboard.KeyBoardEvent += keyboard_KeyBoardEvent;

        originalHorikRotation = horik.transform.rotation;

        // The range runs from 1 to the variant count, which is why PutQ subtracts one before using
        // a draw as a child index; bottles only ever show variants within this count.
        rndBottle = new Randomizer(1, levels[0].elements[0].transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().children.Length, false);
        PutQ();
    }

    private void keyboard_KeyBoardEvent(KeyboardEventType keyboardEventType, KeyCode keyCode)
    {
        // Only DOWN events move the character. Held (PRESSED) events, keys during a running move
        // and keys after the level has ended are all ignored, so one tap moves exactly one cell.
        if(keyboardEventType==KeyboardEventType.PRESSED || !canClick || levelEnd) return;
        
        if(keyCode == KeyCode.LeftArrow && keyboardEventType == KeyboardEventType.DOWN)
        {
            GoLeft();
        }
        if (keyCode == KeyCode.RightArrow && keyboardEventType == KeyboardEventType.DOWN)
        {
            GoRight();
        }
        if (keyCode == KeyCode.UpArrow && keyboardEventType == KeyboardEventType.DOWN)
        {
            GoUp();
        }
        if (keyCode == KeyCode.DownArrow && keyboardEventType == KeyboardEventType.DOWN)
        {
            GoDown();
        }
    }
    
    /// <summary>
    /// Up lowers the first index. In column 12 row 0 is excluded, so the move stops at row 1 there.
    /// </summary>
    private void GoUp()
    {
        int minX = 0;
        if (horikYCoord == 12)
        {
            minX = 1;
        }
        if (horikXCoord - 1 >= minX)
        {
            canClick = false;
            horikXCoord--;
            horik.transform.parent = grid[horikXCoord][horikYCoord].transform;
            horik.transform.LookAt2D(grid[horikXCoord][horikYCoord].transform.position);
            // The character is reparented to the target cell and then slides to it over 0.2
            // seconds; CanClick re-enables input when the tween completes.
            horik.transform.DOMove(grid[horikXCoord][horikYCoord].transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(CanClick);
        }
    }
    
    /// <summary>
    /// Right raises the second index up to 12, or up to 11 in row 0 and up to 9 in rows above 4.
    /// For example, from row 5, column 9 no move happens.
    /// </summary>
    private void GoRight()
    {
        int maxY = 12;
        if (horikXCoord == 0)
        {
            maxY = 11;
        }
        else if (horikXCoord > 4)
        {
            maxY = 9;
        }
        if (horikYCoord + 1 <= maxY)
        {
            canClick = false;
            horikYCoord++;
            horik.transform.parent = grid[horikXCoord][horikYCoord].transform;
            horik.transform.LookAt2D(grid[horikXCoord][horikYCoord].transform.position);
            horik.transform.DOMove(grid[horikXCoord][horikYCoord].transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(CanClick);
        }
    }

    /// <summary>
    /// Down raises the first index up to 6, or only up to 4 once the column is past 9.
    /// </summary>
    private void GoDown()
    {
        int maxX = 6;
        if (horikYCoord > 9)
        {
            maxX = 4;
        }
        if (horikXCoord + 1 <= maxX)
        {
            canClick = false;
            horikXCoord++;
            horik.transform.parent = grid[horikXCoord][horikYCoord].transform;
            horik.transform.LookAt2D(grid[horikXCoord][horikYCoord].transform.position);
            horik.transform.DOMove(grid[horikXCoord][horikYCoord].transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(CanClick);
        }
    }

    /// <summary>
    /// Left stops only at column 0, with no per-row limit.
    /// </summary>
    private void GoLeft()
    {
        if (horikYCoord - 1 >= 0)
        {
            canClick = false;
            horikYCoord--;
            horik.transform.parent = grid[horikXCoord][horikYCoord].transform;
            horik.transform.LookAt2D(grid[horikXCoord][horikYCoord].transform.position);
            horik.transform.DOMove(grid[horikXCoord][horikYCoord].transform.position, 0.2f).SetEase(Ease.Linear).OnComplete(CanClick);
        }
    }
    
    private void CanClick()
    {
        canClick = true;
    }

    /// <summary>
    /// Resets the per-level state, puts the character back on its start cell and fills the current
    /// level's grid with bottles and bad objects, then enables input.
    /// </summary>
    private void PutQ()
    {
        levelEnd = false;
        currentLevelScore = 0;
        goodObjectCount = 0;
        badObjects = new List<GameObject>();
        horikXCoord = horikInitialXCoord;
        horikYCoord = horikInitialYCoord;
        // Parenting the character to its start cell also keeps that cell from receiving a bad
        // object below.
        horik.transform.parent = grid[horikInitialXCoord][horikInitialYCoord].transform;
        horik.transform.localPosition = Vector3.zero;
        horik.transform.rotation = originalHorikRotation;

        for (int i = 0; i < levels[currentLevel].elements.Length; i++)
        {
            GameObject target = levels[currentLevel].elements[i].transform.GetChild(0).gameObject;
            // When the randomizer's rule has no numbers left, it is reset so drawing can continue
            // for however many bottles remain.
            if (!rndBottle.randomRule.hasNumbersLeft())
            {
                rndBottle.randomRule.Reset();
            }
            // getRandom returns 1-based values, so subtracting one gives the child index; for
            // example, a draw of 3 selects child 2.
            target.GetComponent<ObjectSequence>().setCurrentChildIndex(rndBottle.getRandom(false) - 1);
            goodObjectCount++;

            ColliderEventSystem ces = levels[currentLevel].elements[i].GetOrAddComponent<ColliderEventSystem>();
            // BottleEntered unsubscribes itself on first contact, so each bottle is counted once.
            ces.TriggerEntered += BottleEntered;

            BottleController bottleController = levels[currentLevel].elements[i].GetComponent<BottleController>();
            // Each bottle moves under the cell named by its BottleController coordinates, which
            // marks that cell as occupied.
            levels[currentLevel].elements[i].transform.parent = grid[bottleController.xCoord][bottleController.yCoord].transform;
        }
        // Free cells are all cells minus 6 minus the bottles. With a 7 by 13 grid and 5 bottles
        // that is 91 - 6 - 5 = 80, giving ceil(80 * 0.2) = 16 bad objects on level 0 and 40 on
        // later levels.
        int gridCapacity = (grid.rows * grid.cols) - 6 - levels[currentLevel].elements.Length;
        float percentOfBadObjects = 0.5f;
        if (currentLevel == 0)
        {
            percentOfBadObjects = 0.2f;
        }
        int badObjectsToAdd = Mathf.CeilToInt(gridCapacity * percentOfBadObjects);

        int randomX = 0, randomY = 0;

        for (int i = 0; i < badObjectsToAdd; i++)
        {
            // Redraws until it finds a cell with no children, so a bad object never shares a cell
            // with a bottle, the character or another bad object.
            do
            {
                randomX = Random.Range(0, grid.rows);
                randomY = Random.Range(0, grid.cols);
            } while (grid[randomX][randomY].transform.childCount > 0);

            // The integer Range excludes its upper bound, so only the first two prefabs (indices 0
            // and 1) are used.
            int randomObjIndex = Random.Range(0, 2);
            GameObject badObject = Instantiate(randomObjectPrefabs[randomObjIndex], grid[randomX][randomY].transform.position, Quaternion.identity);
            badObject.transform.parent = grid[randomX][randomY].transform;

            ColliderEventSystem ces = badObject.GetOrAddComponent<ColliderEventSystem>();
            ces.TriggerEntered += BadObjectEntered;

            badObjects.Add(badObject);
        }
        
        canClick = true;
    }

    private void BadObjectEntered(ColliderEventSystem trigger, Collider2D other)
    {
        // Matches by object name, so only a collider named horik triggers a hit.
        if (other.name == "horik")
        {
            BadObjectClick();
        }
    }

    private void BottleEntered(ColliderEventSystem trigger, Collider2D other)
    {
        if (other.name == "horik")
        {
            // A bottle on its way to the box counts once.
            trigger.TriggerEntered -= BottleEntered;
            sManager.Play(boopFXClip);
            // The tween time comes from the distance between the bottle and the box. The same time
            // drives the move, the shrink and the delayed destroy, so all three finish together.
            float time = timeCalc.calcTime(trigger.transform.position, boxTransform.position);

            Vector3 newPosition = new Vector3(boxTransform.position.x - 0.5f, boxTransform.position.y + 1, boxTransform.position.z);
            // Changes the shown sprite's sorting layer to Foreground5 for the flight into the box.
            trigger.transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground5";

            trigger.transform.DOMove(newPosition, time).SetEase(Ease.Linear);
            trigger.transform.DOScale(Vector3.zero, time).SetEase(Ease.Linear);
            StartCoroutine(DestroyTarget(trigger.gameObject, time));
        }
    }

    private void BadObjectClick()
    {
        Debug.Log("BAD OBJECT");
        // Stops the running move tween so it can't pull the character away from the reset
        // position. Because that tween's OnComplete won't fire, the reset below sets canClick
        // itself.
        DOTween.Kill(horik.transform);
        int lifes = lifeHUD.decreaseLifes();
        if (lifes > 0)
        {
            sManager.Play(badFXClip);
            horikXCoord = horikInitialXCoord;
            horikYCoord = horikInitialYCoord;
            horik.transform.parent = grid[horikInitialXCoord][horikInitialYCoord].transform;
            horik.transform.localPosition = Vector3.zero;
            horik.transform.rotation = originalHorikRotation;
            canClick = true;
        }
        else
        {
            die(0);
        }
    }

    /// <summary>
    /// Runs once per collected bottle after its flight. It shows the pickup effect at the drop
    /// point, removes the bottle and adds one to the level score.
    /// </summary>
    IEnumerator DestroyTarget(GameObject target, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Instantiate(pickupEffectPrefab, new Vector3(boxTransform.position.x - 0.5f, boxTransform.position.y + 1, boxTransform.position.z), Quaternion.identity);
        Destroy(target);
        currentLevelScore++;
        // With 5 bottles, the fifth finished flight gives 5 >= 5 and ends the level; input stays
        // off until the next PutQ.
        if(currentLevelScore >= goodObjectCount)
        {
            Debug.Log("GOOD LEVEL");
            sManager.Play(goodFXClip);
            canClick = false;
            levelEnd = true;

            if (currentLevel + 1 < levels.Length)
            {
                Debug.Log("LOAD NEXT LEVEL");
                // The next level starts only when this effect reports that it is done, through
                // GoodEffectDone.
                Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
            }
            else
            {
                Debug.Log("END GAME GOOD");
                die(1);
            }
            
            
        }
    }

    /// <summary>
    /// Clears this level's bad objects, then activates the next level's bottle container (the
    /// parent of its first bottle) before PutQ places its contents.
    /// </summary>
    private void GoodEffectDone(ParticleSystemEvent target)
    {
        foreach (GameObject badObject in badObjects)
        {
            Destroy(badObject);
        }
        currentLevel++;
        levels[currentLevel].elements[0].transform.parent.gameObject.SetActive(true);
        PutQ();
    }
}
