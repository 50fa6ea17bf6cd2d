/*
 * Drives a juice-making game: the player picks a target, then a tube, and the glass controller
 * fills a glass. A target click is stored and handed to every tube. Each tube reports whether a
 * click was right and later asks for a colour to be processed into the glass. A right tube locks
 * every clickable and counts a round, while a wrong tube costs a life. When the glass reports it
 * is done, clicks unlock and either the game ends as won or Init deals new targets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;
using EduUtils.Extension;

using TMPro;
using Random = UnityEngine.Random;

[Serializable]
public class VoiceDataDefinition {
    public TargetType targetType;
    public AudioClip voiceClip;
}
public class VegetableFruitJuiceMakerGame : MainGameScript {
    private Randomizer _colorRandomizer;
    [SerializeField] private LifeHUD lifeHUD;
    [SerializeField] private AudioClip goodSound;
    [SerializeField] private AudioClip badSound;
    [SerializeField] private GameObject relistenButton;
    [SerializeField] private VoiceDataDefinition[] voiceDataDefinitions;
    [SerializeField] private ClickableJuiceTarget[] juiceTargets;
    [SerializeField] private ClickableTube[] juiceTubes;
    [SerializeField] private GlassController glassController;
    [SerializeField] private ParticleSystemCleaner goodEffectParticles;

    /// <summary>
    /// Number of completed rounds needed to win; asked counts them up in TubeClick.
    /// </summary>
    [SerializeField] private int toAsk;
    [SerializeField, ReadOnly] private int asked;
    [SerializeField] private bool _canClick = true;

    private ClickableJuiceTarget _clickedTarget;
    private int _currentTargetIndex;
    private bool _isCompleted;

    private List<IClickableTarget> _clickableTargets;

    private SoundManager _soundManager;

    // Start is called before the first frame update
    private void Start() {
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();

        //we need the event system for the relisten button
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        //initialize color randomizer
        _colorRandomizer = new Randomizer(juiceTargets[0].children);

        foreach (ClickableJuiceTarget target in juiceTargets) {
            target.OnTargetClicked += HandleTargetClicked;
        }

        foreach (ClickableTube tube in juiceTubes) {
            tube.OnTubeClicked += TubeClick;
            tube.ProcessGlassJuice += ProcessJuice;
        }

        // Targets and tubes share one list, so all of them can be locked during juice processing
        // and unlocked afterwards.
        _clickableTargets = new List<IClickableTarget>(juiceTargets);
        _clickableTargets.AddRange(juiceTubes);

        glassController.OnJuiceDone += OnGlassJuiceDone;
        glassController.GlassFilled += OnGlassFilled;

        Init();
    }

    private void DoRelisten(GameObject target, MouseEventType type) {
        if (type == MouseEventType.CLICK && _canClick) {
            DoSound();
        }
    }

    private void DoSound() {
        //play the sound associated to the wanted veggie or fruit
        if (_clickedTarget) {
            var targetType = _clickedTarget.fruitVegie.targetType;
            // Takes the first definition with the same type; if none matches, clip ends up null.
            var voiceData = Array.Find(voiceDataDefinitions, v => v.targetType == targetType);

            AudioClip clip = voiceData?.voiceClip;

            SoundManager.getInstance().StopAll();
            SoundManager.reset();
            var voice = SoundManager.getInstance().addSound( clip,"VOICE");
            voice.Play();
        }
    }

    private void Init() {
        _currentTargetIndex = 0;
        _isCompleted = false;

        //init all juice targets with different target type
        foreach (ClickableJuiceTarget target in juiceTargets) {
            target.ResetTarget();
            target.LockEvent(false);

            //if randomizer cycle has finished, reset it
            if (!_colorRandomizer.randomRule.hasNumbersLeft()) {
                _colorRandomizer.randomRule.Reset();
            }

            //set target
            target.Init(_colorRandomizer.getRandom());
        }
    }

    private void OnGlassFilled() {
        Instantiate(goodEffectParticles, Vector3.zero, Quaternion.identity);

        SoundManager.getInstance().StopAll();
        SoundManager.getInstance().addSound(goodSound, "SFX").Play();

        //reset the current target on tube to allow next click
        foreach (ClickableTube clickableTube in juiceTubes) {
            // Clears the selection held by each tube and by this class, so DoSound plays nothing
            // until a new target is chosen.
            clickableTube.UpdateClickedTarget(null);
        }

        _clickedTarget = null;
    }

    private void OnGlassJuiceDone() {
        foreach (var clickableTarget in _clickableTargets) {
            clickableTarget.LockEvent(false);
        }

        // The game is won only when the quota is reached and the last round ended with a right
        // tube.
        if (asked >= toAsk && _isCompleted) {
            Debug.Log("End game good!");
            die(1);
            return;
        }

        _canClick = true;

        // A finished round gets freshly initialised targets; otherwise the current ones stay.
        if (_isCompleted) {
            Init();
        }
    }

    private void ProcessJuice(TargetColor targetColor) {
        glassController.ProcessGlass((int)targetColor);
    }

    private void TubeClick(bool goodClick) {
        if (!_canClick) return;

        // A right tube closes the round, and clicks and all clickables stay locked until
        // OnGlassJuiceDone.
        if (goodClick) {
            _canClick = false;

            foreach (var clickableTarget in _clickableTargets) {
                clickableTarget.LockEvent(true);
            }

            _isCompleted = true;
            asked++;
        }
        else {
            // At zero or fewer lives the game ends as lost without playing the bad sound.
            if (lifeHUD.decreaseLifes() <= 0) {
                Debug.Log("End game bad!");
                die(0);
                return;
            }

            Debug.Log("Wrong target clicked");

            SoundManager.getInstance().StopAll();
            SoundManager.getInstance().addSound(badSound, "SFX").Play();
        }
    }


    private void HandleTargetClicked(ClickableJuiceTarget target) {
        if (!_canClick) return;
        // Stores the target for DoSound and hands it to every tube.
        _clickedTarget = target;
        foreach (ClickableTube tube in juiceTubes) {
            tube.UpdateClickedTarget(target);
        }
    }
}
