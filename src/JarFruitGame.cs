/*
 * Runs the jar-fruit game: it starts levels in turn and turns their events into sounds, lost lives
 * and the end of the game. A finished level spawns a finish effect; when that effect ends the game
 * is won or a fade starts, and once the fade covers the screen the old level is hidden and the
 * next one started.
 */
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;

public class JarFruitGame : MainGameScript
{
    [SerializeField]
    LifeHUD _lifeHUD;
    [SerializeField] 
    private ParticleSystemCleaner finishSFX;
    [SerializeField] 
    private AudioClip goodFX;
    [SerializeField] 
    private AudioClip badFX;
    [SerializeField] 
    private AudioClip clickFX;
    [SerializeField] 
    private AudioClip matchFX;
    [SerializeField] 
    private AudioClip finishFX;
    [SerializeField] 
    private AbstractJarFruitLevel[] _levels;
    [SerializeField] 
    private int _currentLevelIndex;
    
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;
    private SoundClip matchFXClip;
    private SoundClip finishFXClip;
    
    private FadeScreen _fsScreen;

    void Start()
    {
        // With no levels nothing is subscribed or started.
        if (_levels.Length == 0)
        {
            Debug.LogError("No levels defined for JarFruitGame.");
            return;
        }
        
        _fsScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
        _fsScreen.FadeEvent += OnFade;
        
        // Handlers are attached before the first InitLevel, so no level starts before its events
        // are handled.
        foreach (AbstractJarFruitLevel level in _levels)
        {
            level.OnLevelComplete += OnLevelComplete;
            level.OnMatch += OnMatch;
            level.OnClick += OnCellClick;

            if (level is FruitCrushLevel fruitCrushLevel)
            {
                fruitCrushLevel.OnJarFilled += OnJarFilled;
            }
        }

        InitializeSoundManager();
        InitLevel(_currentLevelIndex);
    }

    void OnFade(FadeScreen target, FadeState state)
    {
        // After each InitLevel the index is one past the running level, so index-1 is the level
        // just finished; VISIBLE means the fade screen is fully shown, hiding the swap.
        if (state == FadeState.VISIBLE)
        {
            _levels[_currentLevelIndex -1].Hide();
            InitLevel(_currentLevelIndex);
        }
    }
    
    private void InitializeSoundManager()
    {
        // The shared manager is reset before its instance is taken and the five clips are
        // registered under "SFX".
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        matchFXClip = sManager.addSound(matchFX, "SFX");
        finishFXClip = sManager.addSound(finishFX, "SFX");
    }

    void OnJarFilled()
    {
        goodFXClip.Play();
    }

    private void OnCellClick()
    {
        clickFXClip.Play();
    }
    
    void OnMatch(bool matched, System.Type type)
    {
        sManager.CleanUp();
        if (matched)
        {
            // Matches in a FruitCrushLevel get the match sound, other level types the good sound.
            if (type == typeof(FruitCrushLevel))
            {
                matchFXClip.Play();
                return;
            }
            goodFXClip.Play();
            return;
        }
        // A mismatch costs a life; when none remain the game ends as BAD and the bad sound is
        // skipped.
        if(_lifeHUD.decreaseLifes() <= 0)
        {
            Debug.Log("END GAME BAD!");
            die(Outcome.BAD);
            return;
        }
        badFXClip.Play();
    }

    void OnLevelComplete()
    {
        // Spawned at the origin; EffectDone runs when its particles finish.
        ParticleSystemCleaner effect = Instantiate(finishSFX, Vector3.zero, Quaternion.identity);
        effect.ParticleSystemDone += EffectDone;
        
        finishFXClip.Play();
    }

    void EffectDone(EduUtils.Events.ParticleSystemEvent target)
    {
        // The index was advanced after the round just finished started, so a value above 2 means
        // the third round (index 2) ended; later entries in _levels are never reached.
        if (_currentLevelIndex > 2)
        {
            Debug.Log("END GAME GOOD!");
            die(Outcome.GOOD);
            return;
        }
        // Otherwise a fade starts, and OnFade swaps levels once it covers the screen.
        _fsScreen.FadeInOut(0.7f, 0.5f);
    }
    
    void InitLevel(int currentLevelIndex)
    {
        // A bad index is logged and the index is left unchanged.
        if (currentLevelIndex < 0 || currentLevelIndex >= _levels.Length)
        {
            Debug.LogError("Invalid level index: " + currentLevelIndex);
            return;
        }

        _levels[currentLevelIndex].Init();
        _currentLevelIndex++;
    }
}
