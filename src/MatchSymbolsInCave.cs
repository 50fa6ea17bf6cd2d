/*
 * Runs a memory-matching game in which a row of symbols carrying shuffled, duplicated values
 * spawns one by one, and the player clicks two at a time to find equal pairs. Start registers
 * sounds, builds the value list with PairGeneratorHelper and starts the spawn coroutine.
 * OnSymbolClick keeps the first pick in _firstSymbolClicked until a second click resolves it. A
 * match removes both symbols, and once its sound ends with none left, a final effect leads to
 * die(1). A mismatch costs a life and calls die(0) at zero lives.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Data;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

/// <summary>
/// Carries a minimum and a maximum for an inspector int field; this class only stores the bounds.
/// </summary>
public class EvenSliderAttribute : PropertyAttribute
{
    public readonly int min;
    public readonly int max;
    public EvenSliderAttribute(int min, int max)
    {
        this.min = min;
        this.max = max;
    }
}

public class MatchSymbolsInCave : MainGameScript
{
	
    // === Inspector Fields ===
    [SerializeField] private LifeHUD lifeHUD;
    [SerializeField] private AudioClip finishFX;
    [SerializeField] private AudioClip goodFX;
    [SerializeField] private AudioClip clickFX;
    [SerializeField] private AudioClip badFX;
    [SerializeField] private ParticleSystemCleaner starsFX;
    [SerializeField] private ObjectSequence symbolPrefab;

    [EvenSlider(2,6*4)] // Sets the range to 2–24 and allows only even values.
    [SerializeField] private int totalPairs = 6;

    [SerializeField] private float xMin = -6f;
    [SerializeField] private float xMax = 6f;
    [SerializeField] private float yPosition = 7f;

    // === Audio System ===
    private SoundManager _soundManager;
    private SoundClip _finishFXClip;
    private SoundClip _goodFXClip;
    private SoundClip _clickFXClip;
    private SoundClip _badFXClip;

    // === Runtime ===
    private readonly List<ObjectSequence> _spawnedSymbols = new List<ObjectSequence>();
    private bool _isGameOver;
    private List<int> pairedIndexes;
    /// <summary>
    /// The symbol waiting for a partner click, or null when none is selected.
    /// </summary>
    private ObjectSequence _firstSymbolClicked;
	
    private class PairGeneratorHelper
    {
        public static PairGeneratorHelper CreateInstance() { return new PairGeneratorHelper(); }
		
        /// <summary>
        /// Returns totalCount values in which each of totalCount / 2 distinct numbers from 0 to 12
        /// appears twice, in random order. It returns null for an odd count or for more than 26.
        /// </summary>
        public static List<int> GeneratePairedIndexes(int totalCount)
        {
            if (totalCount % 2 != 0)
            {
                Debug.LogError("Total count must be even to form pairs.");
                return null;
            }

            int uniqueCount = totalCount / 2;
            if (uniqueCount > 13)
            {
                Debug.LogError("Not enough unique values in the range 0 to 12 to generate that many pairs.");
                return null;
            }

            // Create list with numbers 0 to 12 and shuffle it.
            List<int> uniqueValues = new List<int>();
            for (int i = 0; i <= 12; i++)
            {
                uniqueValues.Add(i);
            }
            for (int i = 0; i < uniqueValues.Count; i++)
            {
                // Each position swaps with a random position at or after it, so any order of the
                // 13 values can come out.
                int swapIndex = Random.Range(i, uniqueValues.Count);
                (uniqueValues[i], uniqueValues[swapIndex]) = (uniqueValues[swapIndex], uniqueValues[i]);
            }

            // Select the first uniqueCount values and duplicate them.
            List<int> paired = new List<int>();
            // For totalCount 6, the first three shuffled values, say 7, 2 and 11, become 7, 7, 2,
            // 2, 11, 11 before the second shuffle.
            for (int i = 0; i < uniqueCount; i++)
            {
                paired.Add(uniqueValues[i]);
                paired.Add(uniqueValues[i]);
            }

            // Shuffle the paired numbers.
            for (int i = 0; i < paired.Count; i++)
            {
                int swapIndex = Random.Range(i, paired.Count);
                (paired[i], paired[swapIndex]) = (paired[swapIndex], paired[i]);
            }

            return paired;
        }
    }
	
    private void Start()
    {
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();
        _finishFXClip = _soundManager.addSound(finishFX, "SFX");
        _goodFXClip = _soundManager.addSound(goodFX, "SFX");
        _clickFXClip = _soundManager.addSound(clickFX, "SFX");
        _badFXClip = _soundManager.addSound(badFX, "SFX");

        // The values are generated before spawning starts, since the coroutine reads one per
        // symbol.
        pairedIndexes = PairGeneratorHelper.GeneratePairedIndexes(totalPairs);

        StartCoroutine(SpawnSymbolsSmoothly());
    }

    // === Coroutine: Spawning Symbols with Gaps ===
    private IEnumerator SpawnSymbolsSmoothly()
    {
        int totalCount = totalPairs;
        if (symbolPrefab == null)
        {
            Debug.LogError("Symbol prefab not assigned!");
            yield break;
        }

        float distance = xMax - xMin;
        // For 6 symbols between -6 and 6 the spacing is 12 / 5 = 2.4, which places them at -6,
        // -3.6, -1.2, 1.2, 3.6 and 6.
        float spacing = distance / (totalCount - 1);

        for (int i = 0; i < totalCount; i++)
        {
            float x = xMin + (i * spacing);
            Vector3 pos = new Vector3(x, yPosition, 0);
            ObjectSequence symbol = Instantiate(symbolPrefab, pos, Quaternion.identity);
            // The value picks which child of the sequence is shown, and equal child indexes are
            // what count as a match.
            symbol.setCurrentChildIndex(pairedIndexes[i]);
            symbol.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnSymbolClick;
            _spawnedSymbols.Add(symbol);
            // The quarter-second pause spaces out the appearances; each symbol can be clicked as
            // soon as it spawns.
            yield return new WaitForSeconds(0.25f);
        }
    }
	
    private void OnSymbolClick(ObjectSequence target, MouseEventType type)
    {
        if (type != MouseEventType.CLICKED) return;
        // Unity's object truthiness treats a destroyed symbol as null too.
        if (!_firstSymbolClicked)
        {
            // First symbol clicked
            SetSymbolColor(target, Color.gray);
            _firstSymbolClicked = target;

            _clickFXClip.Play();
        }
        else if (target == _firstSymbolClicked)
        {
            // Clicked the same symbol again
            SetSymbolColor(_firstSymbolClicked, Color.white);
            _firstSymbolClicked = null;

            _clickFXClip.Play();
        }
        else
        {
            // Second distinct symbol clicked
            if (target.CurrentChildIndex == _firstSymbolClicked.CurrentChildIndex)
            {
                // MATCH!
                Debug.Log($"✅ Match: {target.CurrentChildIndex}");
                // Destroy takes effect at the end of the frame, so the positions read for the star
                // effects below are still available.
                Destroy(_firstSymbolClicked.gameObject);
                Destroy(target.gameObject);
                // The win check is deferred until the match sound completes.
                _goodFXClip.Play().SoundComplete += OnSoundComplete;
                _spawnedSymbols.Remove(_firstSymbolClicked);
                _spawnedSymbols.Remove(target);
                Instantiate(starsFX, _firstSymbolClicked.transform.position, Quaternion.identity);
                Instantiate(starsFX, target.transform.position, Quaternion.identity);
            }
            else
            {
                // MISMATCH
                Debug.Log($"❌ Mismatch: {target.CurrentChildIndex} ≠ {_firstSymbolClicked.CurrentChildIndex}");
                // On the last life the method returns before resetting the selection, so the first
                // symbol stays gray.
                int lives = lifeHUD.decreaseLifes();
                if (lives <= 0)
                {
                    Debug.Log("END GAME BAD!");
                    die(0);
                    return;
                }
				
                SetSymbolColor(_firstSymbolClicked, Color.white);
                _badFXClip.Play();
            }
            _firstSymbolClicked = null;
        }
    }

    private void OnSoundComplete(AudibleSound sound)
    {
        // Several match sounds can complete after the list empties; the flag lets only the first
        // one start the finish effect.
        if (_isGameOver) return;
        if (_spawnedSymbols.Count == 0)
        {
            _isGameOver = true;
            Debug.Log("All pairs matched!");
            // die(1) waits for EffectDone, so the game ends only after this effect finishes.
            Instantiate(starsFX, Vector3.zero, Quaternion.identity).ParticleSystemDone += EffectDone;
            _finishFXClip.Play();
        }
    }

    private void EffectDone(ParticleSystemEvent target)
    {
        die(1);
    }
	
	
    /// <summary>
    /// Tints the symbol's own SpriteRenderer and leaves it unchanged when the object or renderer is
    /// missing.
    /// </summary>
    private static void SetSymbolColor(ObjectSequence obj, Color color)
    {
        if (!obj) return;
        SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
        if (renderer) renderer.color = color;
    }
}
