/*
 * Turns Horik's contact events into sounds and the game result. Good contacts play the good clip,
 * and a finish also ends the game as a win two seconds later. Bad contacts play the bad clip and
 * end the game as a loss only when the ground was hit.
 */
using EduUtils.Interface;
using EduUtils.Sound;
using UnityEngine;

public class HorikJumpGame : MainGameScript
{
    [SerializeField] private AudioClip goodSFX;
    [SerializeField] private AudioClip badSFX;
    [SerializeField] private Horik horik;
    
    private SoundManager _soundManager;
    private SoundClip _goodSFX;
    private SoundClip _badSFX;
    
    private void Start()
    {
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();

        _goodSFX = _soundManager.addSound(goodSFX, "SFX");
        _badSFX = _soundManager.addSound(badSFX, "SFX");
        
        horik.HandleHorikJump += OnHorikJump;
        
    }

    private void OnHorikJump(bool good,bool completed, bool died)
    {
        if (good)
        {
            _goodSFX.Play();
            if (completed)
            {
                Debug.Log("Jump completed successfully");
                // The two-second delay lets the good sound play before die(1).
                Invoke(nameof(OnFinish), 2f);
            }
        }
        else
        {
            _badSFX.Play();
            if (died)
                die(0);
        }
    }

    private void OnFinish()
    {
        die(1);
    }
}
