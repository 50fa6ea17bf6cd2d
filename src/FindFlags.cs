/*
 * Runs a spot-the-new-flag memory game. Start registers the sound clips, saves where both curtains
 * rest and calls PutQ, which sets the flag count and starts the GenerateFlags coroutine.
 * GenerateFlags shows random flags and hides them behind the curtains. It then brings them back
 * with one extra flag wired to GoodFlagClicked, while the earlier ones go to BadFlagClicked. A
 * correct click runs MoveCurtains, which clears the round and calls PutQ again until toAsk answers
 * are reached; wrong clicks cost lives. The canClick flag gates both click handlers and turns true
 * only after a round's last flag is placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using Random = UnityEngine.Random;
using UnityEngine;

public class FindFlags : MainGameScript
{
  /// <summary>
  /// The game ends after toAsk correct answers.
  /// </summary>
  public int toAsk = 7;

  public LifeHUD lifeHUD;

  public AudioClip goodFX;
  public AudioClip badFX;
  public AudioClip moveFX;
  public AudioClip curtainsClosingFX;
  public AudioClip curtainsOpeningFX;

  public GameObject flagPrefab;
  public Transform[] curtains;
  public ParticleSystemCleaner goodEffectPrefab;
  public ParticleSystemCleaner startEffectPrefab;

  public bool canClick = false;

  /// <summary>
  /// One layout per flag count. A round with n earlier flags reads entry n - 1 and uses its slots 0
  /// to n, so each entry needs at least n + 1 elements.
  /// </summary>
  public MultiDimensionalGameObjectArray[] flagPositions;
  private int currentFlagPositionsIndex = 0;

  public int nrOfFlagsPerRound = 2;
  private int numberOfFlags = 2;

  /// <summary>
  /// Grows by one second after each correct answer, so the rounds give 2, 3, 4 seconds and so on.
  /// </summary>
  private float waitTimeToMemorize = 2f;

  private Randomizer rndFlag;
  private List<GameObject> flags;
  private float curtain0OriginalXPos;
  private float curtain1OriginalXPos;
  private GameObject goodFlag = null;
  /// <summary>
  /// Earlier flags already clicked wrongly this round, so each one costs a life only once.
  /// </summary>
  private List<GameObject> clickedFlags;

  SoundManager sManager;
  SoundClip goodFXClip;
  SoundClip badFXClip;
  SoundClip moveFXClip;
  SoundClip curtainsClosingFXClip;
  SoundClip curtainsOpeningFXClip;

  /// <summary>
  /// Rounds played at the current flag count; PutQ compares it with nrOfFlagsPerRound.
  /// </summary>
  int flagsPerRound = 0;
  int asked = 0;



  public void Start()
  {
    SoundManager.reset();
    sManager = SoundManager.getInstance();

    goodFXClip = sManager.addSound(goodFX, "SFX");
    badFXClip = sManager.addSound(badFX, "SFX");
    moveFXClip = sManager.addSound(moveFX, "SFX");
    curtainsClosingFXClip = sManager.addSound(curtainsClosingFX, "SFX");
    curtainsOpeningFXClip = sManager.addSound(curtainsOpeningFX, "SFX");

    numberOfFlags = 2;
    curtain0OriginalXPos = curtains[0].transform.position.x;
    curtain1OriginalXPos = curtains[1].transform.position.x;
    flagsPerRound = 0;
    PutQ();

    
  }//end Start function


  /// <summary>
  /// With nrOfFlagsPerRound 2 the counter runs 1, 2 at two flags. On the third call it exceeds 2,
  /// so numberOfFlags becomes 3 and the counter restarts at 1; the fifth call moves to four flags.
  /// </summary>
  private void PutQ()
  {
    flagsPerRound++;
    if (flagsPerRound > nrOfFlagsPerRound)
    {
      numberOfFlags++;
      flagsPerRound = 1;
    }
    // Set one below the layout to use, because GenerateFlags increments it before reading
    // flagPositions; with two flags it ends at entry 1.
    currentFlagPositionsIndex = numberOfFlags - 2;

    // Fresh lists each round, so wrong clicks recorded last round cannot block clicks now.
    clickedFlags = new List<GameObject>();
    flags = new List<GameObject>();
    goodFlag = null;
    StartCoroutine(GenerateFlags(numberOfFlags));
  }


  IEnumerator GenerateFlags(int flagNumber)
  {
    yield return new WaitForSeconds(0.5f);
    Instantiate(startEffectPrefab, Vector3.zero, Quaternion.identity);
    // Sprite indices are getRandom() minus one, and this same instance also picks the extra flag's
    // sprite below.
    rndFlag = new Randomizer(1, 29);
    currentFlagPositionsIndex++;
    //find a new arrangement of flags

    for (var i = 0; i < flagNumber; i++)
    {
      GameObject fl = Instantiate(flagPrefab, Vector3.zero, Quaternion.identity);
      ObjectSequence flagSequence = fl.GetComponent<ObjectSequence>();
      int flagSprite = rndFlag.getRandom() - 1;
      flagSequence.setCurrentChildIndex(flagSprite);
      // Every flag shown before the curtains close becomes a wrong answer once they reopen.
      fl.GetOrAddComponent<MouseEventSystem>().MouseEvent += BadFlagClicked;
      //flag positioning
      Vector3 flPos = flagPositions[currentFlagPositionsIndex].elements[i].transform.position;
      fl.transform.DOMove(flPos, 0.2f).SetEase(Ease.InCirc);
      sManager.Play(moveFXClip);
     flags.Add(fl);
      yield return new WaitForSeconds(0.4f);
    }//end for

    yield return new WaitForSeconds(waitTimeToMemorize);
    //flags HIDE
    sManager.Play(curtainsClosingFXClip);
    // The closing positions are fixed x values, and the opening moves return to the values saved
    // in Start.
    curtains[0].transform.DOMoveX(-2.84f, 1f).SetEase(Ease.InCirc);
    curtains[1].transform.DOMoveX(2.8f, 1f).SetEase(Ease.InCirc);
    // Waits 1.5 s, half a second longer than the 1 s close tween, so the flags are hidden while
    // covered.
    yield return new WaitForSeconds(1.5f);
    foreach (GameObject f in flags)
    {
      f.SetActive(false);
    }
    //flags show again
    sManager.Play(curtainsOpeningFXClip);
    curtains[0].transform.DOMoveX(curtain0OriginalXPos, 1f).SetEase(Ease.InCirc);
    curtains[1].transform.DOMoveX(curtain1OriginalXPos, 1f).SetEase(Ease.InCirc);
    yield return new WaitForSeconds(1f);

    Instantiate(startEffectPrefab, Vector3.zero, Quaternion.identity);
    //we have to search
    int goodFlagIndex = flags.Count;
    int index = -1;
    // rndPositions draws from 0 to Count - 1. Each old flag goes to the slot that matches its own
    // list index, so the draw picks which flag returns on each pass.
    Randomizer rndPositions = new Randomizer(0, flags.Count - 1);
    for (int i = 0; i < flags.Count + 1; i++)
    {
      index++;
      if (index == goodFlagIndex)
      {
        //add the good flag
        goodFlag = Instantiate(flagPrefab, Vector3.zero, Quaternion.identity);
        ObjectSequence goodFlagSequence = goodFlag.GetComponent<ObjectSequence>();
        int goodFlagSprite = rndFlag.getRandom() - 1;
        goodFlagSequence.setCurrentChildIndex(goodFlagSprite);
        goodFlag.GetOrAddComponent<MouseEventSystem>().MouseEvent += GoodFlagClicked;
        //flag positioning
        Vector3 flPos = flagPositions[currentFlagPositionsIndex].elements[goodFlagIndex].transform.position;
        goodFlag.transform.DOMove(flPos, 0.2f).SetEase(Ease.InCirc);
        sManager.Play(moveFXClip);
        yield return new WaitForSeconds(0.4f);
      }
      else
      {
        //random flags
        int randPos = rndPositions.getRandom();
        // Starts every returning flag from Vector3.one, so all of them tween in from the same
        // point.
        flags[randPos].transform.position = Vector3.one;
        flags[randPos].SetActive(true);
        Vector3 flPos = flagPositions[currentFlagPositionsIndex].elements[randPos].transform.position;
        flags[randPos].transform.DOMove(flPos, 0.2f).SetEase(Ease.InCirc);
        sManager.Play(moveFXClip);
        yield return new WaitForSeconds(0.4f);
      }
    }//end for - generation
    // Clicks open only here, after the last flag's tween and wait.
    canClick = true;

  }//end IEnumerator GenerateFlags


  private void GoodFlagClicked(GameObject target, MouseEventType type)
  {
    // canClick is cleared at once, so further good or bad clicks during the transition are
    // ignored.
    if (type == MouseEventType.MOUSE_DOWN && canClick)
    {
      Debug.Log("GOOD CLICK");
      sManager.Play(goodFXClip);
      canClick = false;
      Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
      StartCoroutine(MoveCurtains(numberOfFlags));
    }
  }

  /// <summary>
  /// Closes the curtains over the solved round and hides the flags. If asked reaches toAsk it ends
  /// with die(1). Otherwise it destroys the round's flags, adds a second to the memorize time and
  /// reopens the curtains before PutQ builds the next round.
  /// </summary>
  IEnumerator MoveCurtains(int flagNumber)
  {
    yield return new WaitForSeconds(1.5f);
    sManager.Play(curtainsClosingFXClip);
    curtains[0].transform.DOMoveX(-2.84f, 1f).SetEase(Ease.InCirc);
    curtains[1].transform.DOMoveX(2.8f, 1f).SetEase(Ease.InCirc);
    yield return new WaitForSeconds(1.5f);
    foreach (GameObject f in flags)
    {
      f.SetActive(false);
    }
    Destroy(goodFlag);
    // Counts correct answers only; wrong clicks never change it.
    asked++;
    if (asked >= toAsk)
    {
      Debug.Log("END GAME GOOD");
      die(1);
    }
    else
    {
      //next question
      foreach (GameObject fl in flags)
      {
        Destroy(fl);
      }
      //clean up the scene
      Destroy(goodFlag);
      //add a sec time to memorize
      waitTimeToMemorize += 1;
      sManager.Play(curtainsOpeningFXClip);
      curtains[0].transform.DOMoveX(curtain0OriginalXPos, 1f).SetEase(Ease.
       InCirc);
      curtains[1].transform.DOMoveX(curtain1OriginalXPos, 1f).SetEase(Ease.InCirc);
      yield return new WaitForSeconds(1f);
      PutQ();
    }
  }

  private void BadFlagClicked(GameObject target, MouseEventType type)
  {
    if (type == MouseEventType.MOUSE_DOWN)
    {
      // Requires canClick, so clicks during the show phase or after a correct answer cost nothing.
      if (canClick && !clickedFlags.Contains(target))
      {
        // Reads the returned value as the remaining lives; at zero the game ends with die(0), and
        // the bad sound is not played.
        int life = lifeHUD.decreaseLifes();
        if (life > 0)
        {
          Debug.Log("BAD CLICK");
          sManager.Play(badFXClip);
          clickedFlags.Add(target);
        }
        else
        {
          die(0);
        }
      }
    }
  }

  /// <summary>
  /// Retries random points until one is at least 2 units from every flag and from the new flag
  /// (sqrMagnitude 4). It never returns if no such point exists.
  /// </summary>
  private Vector3 GetFlagCoords()
  {
    Vector3 pos = Vector3.zero;
    bool tooClose = false;
    do
    {
      pos = new Vector3(Random.Range(-2.6f, 3.14f), Random.Range(-3.84f, 3.27f), 0);
      tooClose = false;
      //is this new position taken
      foreach (GameObject flag in flags)
      {
        Vector3 dist = flag.transform.position - pos;
        if (dist.sqrMagnitude < 4)
        {
          tooClose = true;
          break;
        }
      }
      if (!tooClose)
      { //if it is ok against the flags check the Good Flag
        // goodFlag stays null until the extra flag exists, so before that only the earlier flags
        // are tested.
        if (goodFlag != null)
        {
          Vector3 dist = goodFlag.transform.position - pos;
          if (dist.sqrMagnitude < 4)
          {
            tooClose = true;
          }
        }
      }
    }
    while (tooClose);
    return pos;
  }//end GetFlagCoords
}
