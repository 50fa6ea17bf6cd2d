/*
 * Runs rounds in which the player clicks the item of the asked category and colour, then the tube
 * of that colour, and the item travels into the glass. DoAsk sets up a round with a correct item,
 * a decoy of the other category in the same colour, and fillers with unused names. It grows all
 * items in and plays the prompt. VeggieFruitClicked and TubeClicked move the round from item
 * clicks to tube clicks, and each wrong click costs a life. The glass controller's done event
 * counts the round and either ends the game as won or schedules the next DoAsk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;
using Random = UnityEngine.Random;


public class VeggieFruitGame : MainGameScript
{
    public AudioClip[] speechFX;
    [SerializeField] private LifeHUD lifeHUD;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip waterFX;
    [SerializeField] private GameObject relistenButton;
    [SerializeField] private ParticleSystemCleaner goodEffectParticles;
    /// <summary>
    /// Each item is a three-level ObjectSequence of category, then colour, then variant; DoAsk
    /// picks a child at every level.
    /// </summary>
    public ObjectSequence[] veggieFruits;
    /// <summary>
    /// Tube order must follow the colour indices, because a tube is right when its array index
    /// equals colorIndex; tubeUpPositions uses the same indexing.
    /// </summary>
    public GameObject[] tubes;
    public Transform[] tubeUpPositions;
    public Transform firstUpPosition;
    public float shrinkTime = 0.3f;

    [SerializeField] private GlassController glassController;

    [SerializeField] private int toAsk;
    [SerializeField, ReadOnly] private int asked;

    /// <summary>
    /// Round phase flags: items are clickable until the right one is picked, then only tubes are.
    /// Both flags are cleared when the game is lost.
    /// </summary>
    private bool canVeggieOrFruitClick = false;
    private bool canTubeClick = false;
    private Randomizer rndVeggieFruit;
    private Randomizer rndColor;
    private Randomizer rndBadColor;
    private bool isVeggie = false;
    private int goodIndex;
    private int colorIndex;
    private Vector3[] veggieFruitOriginalPositions;
    /// <summary>
    /// Tubes already clicked wrongly this round are ignored afterwards, so each one costs at most
    /// one life.
    /// </summary>
    private List<GameObject> alreadyClickedTube;
    /// <summary>
    /// Colour-level child names shown this round; fillers are redrawn until their name is not
    /// already in this list.
    /// </summary>
    private List<String> usedNames;
    private SoundManager sManager;
    private SoundClip badFXClip;
    private SoundClip goodFXClip;
    private SoundClip waterFXClip;
    private SoundClip[] speechFXClip;

    private AudioClip clip;
    // Start is called before the first frame update
    void Start()
    {
        SoundManager.reset();

        sManager = SoundManager.getInstance();
        badFXClip = sManager.addSound(badFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        waterFXClip = sManager.addSound(waterFX, "SFX");

        speechFXClip = new SoundClip[speechFX.Length];
        for (int i = 0; i < speechFX.Length; i++)
        {
            speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");
        }

        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;

        rndVeggieFruit = new Randomizer(veggieFruits, true);
        rndColor = new Randomizer(0, 4, true);
        rndBadColor = new Randomizer(0, 4, true);

        relistenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += RelistenButtonClicked;

        veggieFruitOriginalPositions = new Vector3[veggieFruits.Length];

        for (int i = 0; i < veggieFruits.Length; i++)
        {
            veggieFruitOriginalPositions[i] = veggieFruits[i].transform.position;
            // Items start invisible, and DoAsk scales them up.
            veggieFruits[i].transform.localScale = Vector3.zero;
            veggieFruits[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += VeggieFruitClicked;
        }

        foreach(GameObject tube in tubes)
        {
            tube.AddComponent<MouseEventSystem>().MouseEvent += TubeClicked;
        }

        glassController.OnJuiceDone += OnGlassJuiceDone;
        glassController.GlassFilled += OnGlassFilled;

        DoAsk();
    }


    private void DoAsk()
    {
        alreadyClickedTube = new List<GameObject>();
        usedNames = new List<string>();
        // Flips every round, so the first round uses category child 0, the next child 1, and so
        // on.
        isVeggie = !isVeggie;
        goodIndex = rndVeggieFruit.getRandom();
        // When isVeggie is true the right item shows category child 0, and the decoy below takes
        // the other category.
        veggieFruits[goodIndex].setCurrentChildIndex(isVeggie ? 0 : 1);
        ObjectSequence goodColorSequence = veggieFruits[goodIndex].CurrentChild.GetComponent<ObjectSequence>();

        colorIndex = rndColor.getRandom();
        goodColorSequence.setCurrentChildIndex(colorIndex);
        ObjectSequence goodVariantSequence = goodColorSequence.CurrentChild.GetComponent<ObjectSequence>();

        Randomizer rndGoodVariant = new Randomizer(goodVariantSequence.children);
        goodVariantSequence.setCurrentChildIndex(rndGoodVariant.getRandom());
        Debug.Log("Good veggie or fruit: " + goodVariantSequence.CurrentChild.name);
        usedNames.Add(goodColorSequence.CurrentChild.name);

        int badIndex = rndVeggieFruit.getRandom();
        veggieFruits[badIndex].setCurrentChildIndex(isVeggie ? 1 : 0);





        ObjectSequence badColorSequence =veggieFruits[badIndex].CurrentChild.GetComponent<ObjectSequence>();
        // The decoy reuses the right item's colour, so only its category differs.
        badColorSequence.setCurrentChildIndex(colorIndex);

        ObjectSequence badVariantSequence = badColorSequence.CurrentChild.GetComponent<ObjectSequence>();

        Randomizer rndBadVariant = new Randomizer(badVariantSequence.children);
        badVariantSequence.setCurrentChildIndex(rndBadVariant.getRandom());
        usedNames.Add(badColorSequence.CurrentChild.name);

        for (int i = 0; i < veggieFruits.Length; i++)
        {
            // Puts items moved by the previous round's tube animation back at their starting
            // spots.
            veggieFruits[i].transform.position = veggieFruitOriginalPositions[i];
            if (i != goodIndex && i != badIndex)
            {
                ObjectSequence fillerColorSequence;
                do
                {
                    // Each filler gets a random category, a colour from rndBadColor and a random
                    // variant. The loop repeats until the colour-level child's name is new for
                    // this round.
                    veggieFruits[i].setCurrentChildIndex(UnityEngine.Random.Range(0,2));
                    fillerColorSequence = veggieFruits[i].CurrentChild.GetComponent<ObjectSequence>();
                    fillerColorSequence.setCurrentChildIndex(rndBadColor.getRandom());
                    ObjectSequence fillerVariantSequence = fillerColorSequence.CurrentChild.GetComponent<ObjectSequence>();

                    Randomizer rndFillerVariant = new Randomizer(fillerVariantSequence.children);
                    fillerVariantSequence.setCurrentChildIndex(rndFillerVariant.getRandom());

                } while (usedNames.Contains(fillerColorSequence.CurrentChild.name));
                usedNames.Add(fillerColorSequence.CurrentChild.name);
            }
            // Every item, including the right one and the decoy, grows back to full size over
            // shrinkTime.
            veggieFruits[i].transform.DOScale(1, shrinkTime).SetEase(Ease.Linear);
        }

        // The prompt is found by name, using the variant name up to the first hyphen. For example,
        // a variant named X-2 looks up the speechFX clip named X, and clip stays null if none
        // matches.
        string[] nameParts = goodVariantSequence.CurrentChild.name.Split(new char[] { '-' });
        string clipName = nameParts[0];
        clip = Array.Find(speechFX, v => v.name == clipName);

        SoundManager.getInstance().StopAll();
        SoundManager.getInstance().addSound(clip, "VOICE").Play();

        // A new round always starts in the item phase.
        canTubeClick = false;
        canVeggieOrFruitClick = true;
    }

    private void VeggieFruitClicked(ObjectSequence target, MouseEventType type)
    {
        // Reacts on mouse down, while the relisten button reacts on click.
        if (type == MouseEventType.DOWN && canVeggieOrFruitClick)
        {
            int clickedIndex = Array.IndexOf(veggieFruits, target);
            if (clickedIndex == goodIndex)
            {
                canVeggieOrFruitClick = false;
                canTubeClick = true;
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);

                Instantiate(goodEffectParticles, target.transform.position, Quaternion.identity);
                // After a right pick every other item shrinks away, leaving only the item to
                // carry.
                for (int i = 0; i < veggieFruits.Length; i++)
                {
                    if (i != clickedIndex)
                    {
                        veggieFruits[i].transform.DOScale(0, shrinkTime).SetEase(Ease.Linear);
                    }
                }
            }
            else
            {
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
                if (lifeHUD.decreaseLifes() <= 0)
                {
                    canVeggieOrFruitClick = false;
                    canTubeClick = false;
                    Debug.Log("END GAME BAD");
                    die(0);
                }
                else
                {
                    // A wrong item shrinks out, but the round continues.
                    target.transform.DOScale(0, shrinkTime).SetEase(Ease.Linear);
                }
            }
        }
    }

    private void TubeClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.DOWN && canTubeClick && !alreadyClickedTube.Contains(target)) {
            int clickedIndex = Array.IndexOf(tubes, target);
            // The tube is right when its array position equals colorIndex.
            if (clickedIndex == colorIndex) {
                canTubeClick = false;
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);

                Instantiate(goodEffectParticles, target.transform.position, Quaternion.identity);

                // Three chained moves follow: up to firstUpPosition in 0.2 s, across to this
                // tube's up position in 0.5 s, then into the tube in 0.5 s while shrinking to
                // zero. The water sound plays and the glass receives the colour only when the last
                // move ends.
                veggieFruits[goodIndex].transform.DOMove(firstUpPosition.position, 0.2f).SetEase(Ease.Linear).OnComplete(delegate {
                    veggieFruits[goodIndex].transform.DOMove(tubeUpPositions[clickedIndex].position, 0.5f).SetEase(Ease.Linear).OnComplete(delegate {
                        veggieFruits[goodIndex].transform.DOMove(target.transform.position, 0.5f).SetEase(Ease.Linear).OnComplete(delegate {
                            sManager.Play(waterFXClip);
                            glassController.ProcessGlass(colorIndex);
                        });
                        veggieFruits[goodIndex].transform.DOScale(0, 0.5f).SetEase(Ease.Linear);
                    });
                });
            }
            else {
                // The wrong tube is remembered so that repeat clicks on it are ignored.
                alreadyClickedTube.Add(target);
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
                if (lifeHUD.decreaseLifes() <= 0) {
                    canVeggieOrFruitClick = false;
                    canTubeClick = false;
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }

    /// <summary>
    /// Celebrates a filled glass; round counting waits for OnGlassJuiceDone.
    /// </summary>
    private void OnGlassFilled() {
        Instantiate(goodEffectParticles, Vector3.zero, Quaternion.identity);

        SoundManager.getInstance().StopAll();
        sManager.Play(goodFXClip);
    }

    private void OnGlassJuiceDone()
    {
        // Each finished juice counts as one round toward toAsk.
        asked++;

        if(asked >= toAsk)
        {
            Debug.Log("End game good!");
            die(1);
        }
        else
        {
            for (int i = 0; i < veggieFruits.Length; i++)
            {
                veggieFruits[i].transform.DOScale(0, shrinkTime).SetEase(Ease.Linear);
            }
            // DoAsk runs just after the shrink tweens of shrinkTime end, because it resets
            // positions and scales items back up. It is invoked by name, so renaming DoAsk breaks
            // this call without a compile error.
            Invoke("DoAsk", shrinkTime + 0.01f);
        }
    }

    private void RelistenButtonClicked(GameObject target, MouseEventType type)
    {
        // Replays the current round's prompt by adding it to the voice layer again. Unlike the
        // other handlers, it ignores the phase flags.
        if (type == MouseEventType.CLICK)
        {
            SoundManager.getInstance().StopAll();
            SoundManager.getInstance().addSound(clip, "VOICE").Play();
        }
    }
}
