/*
 * Runs an auto-runner in which LateUpdate keeps horik moving right at speed. Update handles jumps,
 * camera follow, falls and the finish line. Colliders on other objects call hitFire to collect
 * fire balls, hitIce on reaching ice, and backToWalk on landing. Holding a fire ball burns through
 * ice. Without one, ice costs a life, as does falling below the track, and horik respawns at the
 * last flag passed or die(0) is called when lives run out. Passing x 174 starts a scripted run to
 * x 191 and then die(1).
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class JepuRuning: MainGameScript {
    public AudioClip jumpFxSound;
    public AudioClip pickupFxSound;
    public AudioClip fireFxSound;
    public AudioClip badFxSound;
    public LifeHUD lifeHUD;
    
    public Animator horik;
    public GameObject poofEffect;
    public GameObject goodEffect;

    public float jumpForce;
    public float speed = 3f;
    public GameObject groundHolder;

    /// <summary>
    /// Horizontal distance from camera to horik, captured in Start and kept constant by Update.
    /// </summary>
    [ReadOnly] public float cameraOffset;

    /// <summary>
    /// dead stops Update and LateUpdate entirely; stopped only blocks jumps and forward velocity.
    /// </summary>
    [ReadOnly] public bool dead = false;
    [ReadOnly] public bool stopped = false;
    public GameObject[] iceBlocks;
    public GameObject[] flags;

    public GameObject horikFireBreath;
    /// <summary>
    /// Index of the highest visible collectedFireBalls icon; -1 means none are held. hitFire raises
    /// it, and hitIce spends one and lowers it.
    /// </summary>
    private int currentCollectedFireBallIndex = -1;
    public GameObject[] collectedFireBalls;
    public GameObject[] fireBalls;

    /// <summary>
    /// Cleared on each jump and set again by backToWalk or a respawn, which allows one jump per
    /// landing.
    /// </summary>
    bool canJump = true;
    
    Collider2D[] grounds;

    [ReadOnly] public bool canClick;
    
    Rigidbody2D body;

    List<GameObject> alreadyFallen = new List<GameObject>();
    
    private GameObject currentIceStop;

    private SoundManager sManager;
    private SoundClip jumpFXClip;
    private SoundClip pickupFXClip;
    private SoundClip fireFXClip;
    private SoundClip badFXClip;


    TimeCalculator timeCalc = new TimeCalculator(1f, 0.1f);

    // Use this for initialization
    void Start () {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        jumpFXClip = sManager.addSound(jumpFxSound, "SFX");
        pickupFXClip = sManager.addSound(pickupFxSound, "SFX");
        fireFXClip = sManager.addSound(fireFxSound, "SFX");
        badFXClip = sManager.addSound(badFxSound, "SFX");
        
        
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        grounds = groundHolder.GetComponentsInChildren<Collider2D>();
        // Positive when the camera sits to the right of horik. Update adds it to horik's x each
        // frame.
        cameraOffset = Camera.main.transform.position.x - horik.gameObject.transform.position.x;

        body = horik.gameObject.GetComponent<Rigidbody2D>();
    }

    private void addJumpForce() {
        if (canJump) {
            
            body.AddForce(new Vector2(0, jumpForce));
            Debug.Log("jump");
            sManager.Play(jumpFXClip);
            horik.Play("jump_horik");
            canJump = false;


        }
    }


    /// <summary>
    /// Called on landing by JumpDetect; it does nothing while dead.
    /// </summary>
    public void backToWalk() {
        
            if (dead) {
                return;
            }

            horik.Play("running_horik");
            canJump = true;

    }


    /// <summary>
    /// True when horik's child PolygonCollider2D touches any ground collider cached in Start.
    /// </summary>
    bool grounded() {
        
        foreach (Collider2D gnd in grounds) {
            if (horik.gameObject.GetComponentInChildren<PolygonCollider2D>().IsTouching(gnd)) return true;
        }

        return false;
    }

    public void hitIce(GameObject curIce) {

        if (currentCollectedFireBallIndex > -1) {
            
            // If horik is mid-air, this brings it down to y -3.06 before the ice is burned. The
            // duration is what timeCalc derives from the two points.
            if (horik.transform.position.y > -3.06) {
                float time = timeCalc.calcTime(horik.transform.position, new Vector3(horik.transform.position.x, -3.06f, horik.transform.position.z));
                horik.transform.DOMoveY(-3.06f, time).SetEase(Ease.Linear);
            }
            horik.Play("idle_horik");
            collectedFireBalls[currentCollectedFireBallIndex].SetActive(false);
            this.currentCollectedFireBallIndex--;
            curIce.GetComponent<BoxCollider2D>().enabled = false;
            // Physics no longer moves a kinematic body, so horik holds still until continueTravel
            // clears the flag.
            this.horik.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
             horikFireBreath.SetActive(true);
            sManager.Play(fireFXClip);
            int index = Array.IndexOf(iceBlocks, curIce);
            
            iceBlocks[index].GetComponent<SpriteRenderer>().DOFade(0,0.5f).SetEase(Ease.Linear).SetDelay(0.3f);
            currentIceStop = curIce;
            // putQ runs after one second, once the 0.3 second delay and the 0.5 second fade of the
            // ice have finished.
            Invoke("putQ", 1f);
            
            

            return;
        }


        // Without a fire ball, ice costs a life. Horik respawns after 0.5 seconds, or die(0) is
        // called when decreaseLifes returns 0 or less.
        stopped = true;
        horik.Play("bad_horik");
        
        dead = true;
        if (lifeHUD.decreaseLifes() > 0) {
            
            sManager.Play(badFXClip);
            Invoke("replayFromBegining", 0.5f);
            
        }else {
            Debug.Log("END GAME BAD");
            canClick = false;
            die(0);
        }
        
        
    }

    public void hitFire(GameObject curFire) {
        sManager.Play(pickupFXClip);
        // The index is raised before it is used, so the first pickup shows collectedFireBalls[0].
        this.currentCollectedFireBallIndex += 1;
        this.collectedFireBalls[currentCollectedFireBallIndex].SetActive(true);
        curFire.SetActive(false);

    }
    

    void putQ() {
        horikFireBreath.SetActive(false);
        currentIceStop.GetComponent<BoxCollider2D>().enabled = false;

        continueTravel();
        canClick = true;

    }

    void continueTravel() {
        stopped = false;
        horik.Play("running_horik");
        this.horik.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
    }

    void Update () {
        if (dead) {
            return;
        }
        
        if (!stopped) {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) || Input.GetKeyDown(KeyCode.Space)) {
                addJumpForce();


            }
        }
        

        // The camera tracks horik only on x, keeping cameraOffset; its y and z stay fixed.
        Camera.main.transform.position = new Vector3(horik.gameObject.transform.position.x + cameraOffset, Camera.main.transform.position.y, Camera.main.transform.position.z);
        // Setting dead here makes Update return early from the next frame, so each fall costs one
        // life.
        if (body.transform.position.y < - 3.4f) {
            horik.Play("fall_horik");
            dead = true;
            if (lifeHUD.decreaseLifes() > 0) {
                
                sManager.Play(badFXClip);
                Invoke("replayFromBegining", 0.5f);
                
            }else {
                Debug.Log("END GAME BAD");
                canClick = false;
                die(0);
            }
        }

        // Both flags are set so that input and LateUpdate's velocity no longer act while the
        // scripted tween runs.
        if (body.transform.position.x > 174) {
            dead = true;
            stopped = true;
            finalRun();
        }
    }

    void finalRun() {

        body.transform.position = new Vector3(body.transform.position.x,-3.208706f, 0);
        horik.Play("running_horik");
        body.transform.DOMove(new Vector3(191, body.transform.position.y, 0), 2.3f).SetEase(Ease.Linear);

        // This is slightly longer than the 2.3 second tween, so horik has arrived before idle
        // plays and die(1) is called.
        Invoke("endGameGood", 2.35f);

    }
    
    void endGameGood() {
        
        
        Debug.Log("GOOD END");
        horik.Play("idle_horik");
        die(1);

    }

    /// <summary>
    /// Respawns at the closest flag behind horik. For example, with flags at x 10, 50 and 90 and
    /// horik at x 62, the 50–90 pair matches and horik returns to x 50 at y -3.17. Past the last
    /// flag, that flag is used. Left of the first flag nothing matches and dead stays true.
    /// </summary>
    void replayFromBegining() {
        Debug.Log("restart");
        for (int i = 0; i < flags.Length; i++) {
            if (i + 1 < flags.Length) {
                if (horik.gameObject.transform.position.x > flags[i].transform.position.x && horik.gameObject.transform.position.x < flags[i + 1].transform.position.x) {
                    horik.transform.position = new Vector3(flags[i].transform.position.x, -3.17f, 0f);
                    dead = false;
                    
                    
                    canJump = true ;
                    continueTravel();


                    // Records each flag used as a respawn point, once.
                    if (!alreadyFallen.Contains(flags[i])) {
                        alreadyFallen.Add(flags[i]);
                    }
                }
                
            } else {
                if (horik.gameObject.transform.position.x > flags[flags.Length-1].transform.position.x) {
                    horik.transform.position = new Vector3(flags[flags.Length-1].transform.position.x, -3.17f, 0f);
                    dead = false;
                    
                    
                    canJump = true;
                    continueTravel();
                    
                    
                    
                    if (!alreadyFallen.Contains(flags[i])) {
                        alreadyFallen.Add(flags[i]);
                    }
                }

                
            }
                
            
        }
        
    }

    // move steady forward
    void LateUpdate () {
        if (dead) {
            return;
        }
        

        if (!stopped) {
            body.velocity = new Vector2(speed, body.velocity.y);
            // Keeps horik's tilt within ±25 degrees while it runs.
            body.rotation = Mathf.Clamp(body.rotation, -25f, 25f);
        }
    }
    
}
