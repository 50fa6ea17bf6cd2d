/*
 * Runs a level-based hook mining game. Start registers the sound effects, sets the hook swinging
 * and shows the first level, whose elements pop in. Each finished dive arrives through
 * OnCollectingComplete: a "crystal" plays the good sound and tweens scalingBar up by scaleFactor,
 * and any other non-empty tag plays the bad sound. When the bar reaches 100, the last level ends
 * the game through die(1). Otherwise the current elements are hidden and the next level is shown.
 */
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Serialization;
using DG.Tweening;

public class CrystalMinerGame : MainGameScript
{
    [SerializeField] private AudioClip goodSFX;
    [SerializeField] private AudioClip badSFX;
    [SerializeField] private ScalingBar scalingBar;
    [SerializeField] private Animator horik;
    [SerializeField] private float scaleFactor = 0.1f;
    [SerializeField] private MultiDimensionalGameObjectArray[] levelsObjects;
    [FormerlySerializedAs("hook")]
    [SerializeField] private HookCollectorController hookCollectorController;

    private int currentLevel = 0;
    private int _crystalsCount;
    private SoundManager _soundManager;
    private SoundClip _goodSFX;
    private SoundClip _badSFX;

    private void Start()
    {
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();
        _goodSFX = _soundManager.addSound(goodSFX, "SFX");
        _badSFX = _soundManager.addSound(badSFX, "SFX");
        horik.enabled = false;
        hookCollectorController.StartRotate();
        ShowLevel();
    }

    private void ShowLevel()
    {
        for (int i = 0; i < levelsObjects[currentLevel].elements.Length; i++)
        {
            GameObject element = levelsObjects[currentLevel].elements[i];
            element.gameObject.SetActive(true);
            // Each element scales from 0 to 1 over 0.25 s, staggered by 0.15 s, so the fifth
            // element (i = 4) starts after 0.6 s.
            element.transform.DOScale(1f, 0.25f).From(0).SetDelay(i * 0.15f).SetEase(Ease.OutBounce);
        }

        _crystalsCount = levelsObjects[currentLevel].elements.Count(x => x.CompareTag("crystal"));
        // With 4 crystals this is 25 per catch, so the fourth crystal caught brings the bar to
        // 100.
        scaleFactor = 100f / _crystalsCount;
        hookCollectorController.OnCollectingComplete += HandleCollectingComplete;
    }
    
    private void HandleCollectingComplete(string collectedTag)
    {
        Debug.Log(collectedTag);
        if (collectedTag == "crystal")
        {
            _goodSFX.Play();
            Debug.Log("Good!");
            float targetPrecentage = scalingBar.precentage + scaleFactor;
            DOTween.To(() => scalingBar.precentage, x => scalingBar.precentage = x, targetPrecentage, 0.5f)
                .SetEase(Ease.Linear).OnComplete(() => {
                    // The check runs when the tween finishes and the bar holds targetPrecentage,
                    // so only the catch that brings it to 100 advances the level.
                    if (Mathf.Approximately(scalingBar.precentage, 100))
                    {
                        Debug.Log("Level complete!");
                        // Removing the handler here, before ShowLevel subscribes again, keeps one
                        // subscription per level.
                        hookCollectorController.OnCollectingComplete -= HandleCollectingComplete;
                        if (currentLevel >= levelsObjects.Length - 1)
                        {
                            Debug.Log("Game complete!");
                            die(1);
                            return;
                        }
                        scalingBar.precentage = 0;
                        foreach (var element in levelsObjects[currentLevel].elements)
                        {
                            if (element)
                            {
                                element.SetActive(false);
                            }
                        }
                        currentLevel++;
                        ShowLevel();
                    }
                });
        }
        else if (!string.IsNullOrEmpty(collectedTag))
        {
            _badSFX.Play();
            Debug.Log("Bad!");
        }
    }

    void Update()
    {
        // The animator runs only while a dive is playing, and a click starts a new dive only when
        // none is playing.
        horik.enabled = hookCollectorController.IsCollecting;
        if (hookCollectorController.IsCollecting)
            return;
        if (Input.GetMouseButtonDown(0))
        {
            horik.enabled = true;
            hookCollectorController.Collect();
        }
    }
}
