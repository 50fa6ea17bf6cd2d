/*
 * Runs the cake game: it registers the sound clips, wires every level's events to its handlers and
 * shows the level at _currentLevelIndex. Clicks from a level play a good or bad sound after a
 * short delay, and a bad click costs a life, ending with die(0) at zero lives. Sound requests pick
 * a clip from the cake or the spread list, and the relisten button can replay it. Finishing level
 * 0 shows the stars and, after 1.5 s, starts a fade whose peak swaps to the next level; finishing
 * any other level calls die(1).
 */
using System.Collections.Generic;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual.FadeScreen;
using UnityEngine;

public class CakeBuilderGame : MainGameScript
{
    [SerializeField] private LifeHUD lifeHUD;
    [SerializeField] private GameObject stars;

    [SerializeField] private AudioClip goodClickSound;

    [SerializeField] private AudioClip badClickSound;

    [SerializeField] private AudioClip[] cakeSounds;

    [SerializeField] private AudioClip[] spreadSounds;
    private SoundManager _soundManager;

    private SoundClip _goodClickSound;
    private SoundClip _badClickSound;
    private SoundClip[] _cakeSounds;
    private SoundClip[] _spreadSounds;

    [SerializeField] private AbstractCakeLevel[] _levels;
    private FadeScreen _fadeScreen;

    [SerializeField] private GameObject relistenButton;
    [SerializeField] private int _currentLevelIndex;
    private SoundClip _askedSound;

    private void Start()
    {
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();
        _goodClickSound = _soundManager.addSound(goodClickSound, "SFX");
        _badClickSound = _soundManager.addSound(badClickSound, "SFX");
        _cakeSounds = new SoundClip[cakeSounds.Length];
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += OnRelisten;
        
        for (var i = 0; i < cakeSounds.Length; i++) _cakeSounds[i] = _soundManager.addSound(cakeSounds[i], "SFX");

        _spreadSounds = new SoundClip[spreadSounds.Length];
        for (var i = 0; i < spreadSounds.Length; i++) _spreadSounds[i] = _soundManager.addSound(spreadSounds[i], "SFX");

        // Setting CanClick here matters because the levels override it with their own
        // auto-property, which starts false instead of taking the base's true.
        foreach (var level in _levels)
        {
            level.LevelCompleted += OnLevelCompleted;
            level.OnClick += OnClick;
            level.OnAsk += OnAsk;
            level.CanClick = true;
        }

        // An empty array makes the loop above do nothing, and returning here leaves no fade
        // screen, so no level is shown.
        if (_levels.Length == 0)
        {
            Debug.LogError("No levels assigned to CakeBuilderGame.");
            return;
        }

        // The fade screen is created once, and its PEAK event drives the switch between levels.
        _fadeScreen = FadeScreen.CreateFadeScreen(FadeState.VISIBLE, "FadeScreen");
        _fadeScreen.FadeEvent += OnFade;
        ShowCurrentLevel();
    }

    private void OnRelisten(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            _soundManager.StopAll();
            // Replays the last request; _askedSound is only set after the first OnAsk.
            _askedSound.Play();
        }
    }

    private void OnFade(FadeScreen target, FadeState state)
    {
        // At PEAK the stars and the current level are hidden, the index moves on and the next
        // level is shown.
        if (state == FadeState.PEAK)
        {
            stars.SetActive(false);
            _levels[_currentLevelIndex].Hide();
            _currentLevelIndex++;
            ShowCurrentLevel();
        }
    }

    private void OnAsk(int soundIndex, int soundArray)
    {
        _soundManager.CleanUp();
        _soundManager.StopAll();
        // soundArray 0 selects the cake list and any other value the spread list, and soundIndex
        // must be in range for that list. Level one sends (0 or 1, 0) for layers and (spread
        // index, 1) for spreads.
        _askedSound = soundArray == 0 ? _cakeSounds[soundIndex] : _spreadSounds[soundIndex];
        // The handler only removes itself, so a played clip keeps no subscription after it ends.
        _askedSound.Play().SoundComplete += SoundPlayCompleteHandler;
    }

    private void SoundPlayCompleteHandler(AudibleSound sound)
    {
        sound.SoundComplete -= SoundPlayCompleteHandler;
    }

    private void ShowCurrentLevel()
    {
        // Past the last level nothing is shown; only an error is logged.
        if (_currentLevelIndex < _levels.Length)
            _levels[_currentLevelIndex].Show();
        else
            Debug.LogError("Current level index exceeds the number of levels.");
    }

    private void OnClick(bool good)
    {
        _clickResults.Enqueue(good);
        // The short delay lets the level's own reaction run before the sound and life loss; each
        // delayed call takes its own click's result, in order.
        Invoke(nameof(OnClickDelayed), .1f);
    }

    private readonly Queue<bool> _clickResults = new Queue<bool>();
    

    private void OnClickDelayed()
    {
        bool good = _clickResults.Dequeue();
        _soundManager.Play(good ? _goodClickSound : _badClickSound);
        // die(0) runs once decreaseLifes reports zero or fewer lives.
        if (!good)
            if (lifeHUD.decreaseLifes() <= 0)
            {
                Debug.Log("Game over!");
                die(0);
            }
    }

    private void OnLevelCompleted()
    {
        stars.SetActive(true);
        // Only the first level leads to another; completing any later level ends the game with
        // die(1).
        if (_currentLevelIndex == 0)
            Invoke(nameof(DelayedLevelCompleted), 1.5f);
        else
        {
            Debug.Log("Game done!");
            die(1);
        }
    }

    private void DelayedLevelCompleted()
    {
        // FadeInOut's PEAK event reaches OnFade, which swaps the levels.
        _fadeScreen.FadeInOut(0.7f, 0.5f);
    }
}
