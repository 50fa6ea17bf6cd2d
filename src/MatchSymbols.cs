/*
 * Runs a symbol-matching game in which one randomly chosen set of shapes is shown and a spoken
 * prompt names a form. The player must click four shapes of that form before the next form is
 * drawn. Start registers the sounds, wires every shape to FormClicked and calls PutQ, which sets
 * currentForm and enables clicks. Each wrong shape costs a life. Once the randomizer has no forms
 * left and the last four are matched, the set is hidden and EndGame reports success after a
 * particle effect finishes.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Extension;
using EduUtils.Sound;
using EduUtils.Interface;

public class MatchSymbols : MainGameScript
{
    public AudioClip goodFX;

    public AudioClip setDoneFX;
    public AudioClip badFX;
    public AudioClip[] speechFX;
    public LifeHUD lifeHUD;
    public MultiDimensionalGameObjectArray[] sets;
    public GameObject door;

    /// <summary>
    /// Gates both click handlers. It is cleared while the next form is being set up or once the
    /// game has ended, and PutQ sets it again.
    /// </summary>
    public bool canClick = false;
    public ParticleSystemCleaner goodEffectPrefab;
    public GameObject reListen;

    private string currentForm = "";
    private int currentSet;
    private Randomizer rndForm;
    private int currentFormIndex;
    private int currentFormClickedCount;
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip setDoneFXClip;
    private SoundClip badFXClip;
    private SoundClip[] speechFXClip;
    /// <summary>
    /// Last wrongly clicked shape. A second click on it is ignored, so one mistake costs only one
    /// life; any correct click clears it.
    /// </summary>
    private GameObject oldClickedShape = null;
    // Start is called before the first frame update
    public void Start()
    {
        SoundManager.reset();

        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        setDoneFXClip = sManager.addSound(setDoneFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        speechFXClip = new SoundClip[speechFX.Length];

        for (int i = 0; i < speechFX.Length; i++)
        {
            speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");
        }


        for (int i = 0; i < sets.Length; i++)
        {
            for (int j = 0; j < sets[i].elements.Length; j++)
            {
                // The listener sits on each element's first child. The target passed to
                // FormClicked is therefore that child, and its name is what gets compared with
                // currentForm.
                sets[i].elements[j].transform.GetChild(0).gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += FormClicked;
            }
        }
        // Forms are numbered 1 to 4 here and shifted to 0 to 3 in PutQ; each is drawn once per
        // run.
        rndForm = new Randomizer(1, 4);
        reListen.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReListenSpeech;
        currentSet = Random.Range(0, sets.Length);
        // Only the chosen set's container, the parent of its first element, is made visible.
        sets[currentSet].elements[0].transform.parent.gameObject.SetActive(true);
        PutQ();
    }

    private void ReListenSpeech(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.CLICK && canClick)
        {
            Debug.Log("form to click: " + currentForm);
            sManager.StopAll();
            sManager.CleanUp();
            // Stops and cleans up whatever is playing, then replays the prompt for the current
            // form.
            sManager.Play(speechFXClip[currentFormIndex]);
        }
    }

    private void FormClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            if (oldClickedShape && oldClickedShape == target)
            {
                return;
            }   
            if (target.name == currentForm)
            {
                oldClickedShape = null;
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                // Switches the shape's parent sequence to its second child to mark it as matched.
                target.transform.parent.gameObject.GetComponent<ObjectSequence>().setCurrentChildIndex(1);
                currentFormClickedCount++;
                if(currentFormClickedCount >= 4)
                {
                    canClick = false;
                    // An exhausted randomizer means every form has been asked and this was the
                    // final group of four.
                    if (!rndForm.randomRule.hasNumbersLeft())
                    {
                        sets[currentSet].elements[0].transform.parent.gameObject.SetActive(false);
                        door.SetActive(false);
                        sManager.Play(setDoneFXClip);
                        // die(1) waits until the celebration particles report that they are done.
                        Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += EndGame;
                    }
                    else
                    {
                        Debug.Log("CHANGE FORM");
                        currentFormClickedCount = 0;
                        PutQ();
                    }

                    
                }
            }
            else
            {
                oldClickedShape = target;
                // decreaseLifes returns the lives left; at zero the game ends as lost instead of
                // playing the bad sound.
                if (lifeHUD.decreaseLifes() > 0)
                {
                    Debug.Log("BAD CLICK");
                    sManager.Play(badFXClip);
                }
                else
                {
                    Debug.Log("END GAME BAD");
                    canClick = false;
                    die(0);                    
                }
            }
        }
    }

    private void EndGame(ParticleSystemEvent target)
    {
        Debug.Log("END GAME GOOD");
        die(1);
    }

    private void PutQ()
    {
        currentFormIndex = rndForm.getRandom() - 1;
        // Elements are laid out four per form, so a form's first element sits at its index times
        // four. For example, a draw of 3 gives index 2 and element 8, and the text before the
        // first underscore in that element's name becomes currentForm.
        currentForm = sets[currentSet].elements[currentFormIndex * 4].name.Split('_')[0];
        Debug.Log("form to click: " + currentForm);
        sManager.Play(speechFXClip[currentFormIndex]);
        canClick = true;
    }
}
