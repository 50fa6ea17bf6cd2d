/*
 * Runs a series of butterfly levels and owns the shared sounds, life counter and level flow. Start
 * registers four sound effects, creates a fade screen and subscribes to each level's completion
 * and click events, plus swap events on ButterflyLevelOne, then shows the level at currentLevel. A
 * wrong answer costs a life, and die(0) is called once none remain. A completed level waits 3.5
 * seconds, advances currentLevel and starts a fade, and the fade handler swaps the levels on
 * screen. After the last level the good sound plays, and die(1) is called when it finishes.
 */
using System.Collections;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;

public class ButterflyGame: MainGameScript{
    [SerializeField] private LifeHUD lifeHUD;
    
    [SerializeField] private AudioClip GoodSound;
    [SerializeField] private AudioClip BadSound;
    [SerializeField] private AudioClip ClickSound;
    [SerializeField] private AudioClip SwapSound;
    
    [SerializeField] private EduUtils.Visual.ParticleSystemCleaner goodEffectParticles;
    [SerializeField]
    private ButterflyAbstractLevel[] levels;
    [SerializeField]
    private int currentLevel;
    private SoundManager _soundManager;
    private SoundClip _goodSound;
    private SoundClip _badSound;
    private SoundClip _clickSound;
    private SoundClip _swapSound;
    private FadeScreen _fsScreen;

    private void Start() {
        
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();
        _goodSound = _soundManager.addSound(GoodSound, "SFX");
        _badSound = _soundManager.addSound(BadSound, "SFX");
        _clickSound = _soundManager.addSound(ClickSound, "SFX");
        _swapSound = _soundManager.addSound(SwapSound, "SFX");
        _fsScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
        _fsScreen.FadeEvent += OnFade;
        
        foreach (ButterflyAbstractLevel level in levels) {
            level.LevelCompleted += OnLevelCompleted;
            level.OnClick += OnClick;
            if (level is ButterflyLevelOne levelWithSwap) {
                levelWithSwap.OnSwap += OnSwap;
            }
        }
        
        // The subscription loop above does nothing on an empty array. Only showing a level needs
        // at least one entry.
        if (levels.Length == 0) {
            Debug.LogError("No levels assigned to ButterflyGame.");
            return;
        }
        
        ShowCurrentLevel();
        
    }

    private void OnFade(FadeScreen target, FadeState state) {
        if (state == FadeState.FULLY_VISIBLE) {
            // This runs mid-fade, after LevelCompleteCoroutine has incremented currentLevel, so
            // currentLevel - 1 is the level just finished and currentLevel is the one to show.
            levels[currentLevel - 1].Hide();
            ShowCurrentLevel();
        }
    }

    private void OnSwap() {
        _swapSound.Play();
    }

    private void OnClick(bool good,bool isClick) {
        
        // isClick marks any tap, and those only play the click sound. Calls with isClick false
        // report a right or wrong answer. They are ignored while currentLevel is 0, so the first
        // level never plays answer sounds or costs a life.
        if (isClick) {
            _clickSound.Play();
        }
        
        if (currentLevel <= 0 || isClick) return;
        if (good) {
            _goodSound.Play();
        }else {
            _badSound.Play();
            if (lifeHUD.decreaseLifes() <= 0) {
                Debug.Log("Game Over!");
                die(0);
            }
        }
    }
    
    private void OnLevelCompleted()
    {
        _goodSound.Play();
        Debug.Log($"Level {currentLevel + 1} completed!");
        Instantiate(goodEffectParticles, Vector3.zero, Quaternion.identity);
        // Marking the level completed makes its click handlers return early during the 3.5 second
        // wait.
        levels[currentLevel].IsCompleted = true;
        
        StartCoroutine(LevelCompleteCoroutine());
    }

    private IEnumerator LevelCompleteCoroutine() {
        yield return new WaitForSeconds(3.5f);
        
        currentLevel++;
        if (currentLevel < levels.Length) {
            _fsScreen.FadeInOut(0.7f, 0.5f);
            
        }else {
            var play = _goodSound.Play();
            play.SoundComplete += OnSoundComplete;
        }
    }

    private void OnSoundComplete(AudibleSound sound) {
        if (currentLevel > 0) {
            die(1);
            Debug.Log("All levels completed!");
        }
        else {
            Debug.Log("First level completed, but no further levels to play.");
        }
    }

    private void ShowCurrentLevel() {
        
        if (currentLevel < levels.Length) {
            levels[currentLevel].Show();
        }else {
            
            Debug.Log("All levels completed!");
            
        }
    }

    
}
