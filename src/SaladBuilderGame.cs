/*
 * Runs a salad-building round: each salad is shown at random with its voice clip, and clicking
 * table ingredients fills its empty slots. A wrong ingredient costs a life once per salad, and the
 * game ends with die(0) at zero lives. When a salad is completed a star effect plays; after it,
 * the game ends with die(1) once saladsToAsk salads have been asked, otherwise a fade swaps in the
 * next salad. Hovering over an ingredient shows a black outline.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.Events;
using System.Collections.Generic;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;

public class SaladBuilderGame : MainGameScript {
	[SerializeField]
	private LifeHUD lifeHUD = null;

	[SerializeField]
	private AudioClip goodSound = null;
	[SerializeField]
	private AudioClip wrongSound = null;
	[SerializeField]
	private AudioClip[] saladSounds = null;
	[SerializeField]
	private ParticleSystemCleaner starsFX = null;

	[SerializeField]
	private ObjectSequence[] saladSequences = null;
	[SerializeField]
	private Salad[] salads = null;
	[SerializeField]
	private int saladsToAsk = 3;
	[ReadOnly][SerializeField]
	int askedSalads = 0;
	int _saladIndex = 0;
	Randomizer _saladRandomizer;
	[SerializeField]
	private int _testSaladIndex = 0;
	[SerializeField]
	private Salad _currentSalad = null;
	private FadeScreen _fadeScreen;
	private SoundManager _soundManager;
	private SoundClip _goodSound;
	private SoundClip _wrongSound;
	private SoundClip[] _saladSounds;
	private List<ObjectSequence> alreadyClicked;
	private List<GameObject> wrongClickedIngredients = new List<GameObject>();
	SpriteRenderer _border;
	void Start()
	{
		foreach (ObjectSequence saladSequence in saladSequences) {
			saladSequence.gameObject.AddComponent<SequenceMouseEvent> ().MouseEvent += OnSaladSequenceClick;
		}
		SoundManager.reset();
		_soundManager = SoundManager.getInstance();
		_goodSound = _soundManager.addSound(goodSound, "SFX");
		_wrongSound = _soundManager.addSound(wrongSound, "SFX");
		_saladSounds = new SoundClip[saladSounds.Length];
		for (int i = 0; i < saladSounds.Length; i++) {
			_saladSounds [i] = _soundManager.addSound (saladSounds [i], "VOICE");
		}
		_fadeScreen = FadeScreen.CreateFadeScreen (FadeState.INVISIBLE, "FadeScreen");
		_fadeScreen.FadeEvent += OnFade;
		MouseEventProccessor.Instance.captureMouseMouveEvents = true;
		_saladRandomizer = new Randomizer(salads, false);
		alreadyClicked = new List<ObjectSequence> ();
		ShowSalad ();
	}
	/// <summary>
	/// At full cover the old salad is hidden and the next one shown, so the swap is not seen, and
	/// wrong clicks are reset for the new salad.
	/// </summary>
	void OnFade(FadeScreen target, FadeState state)
	{
		if (state == FadeState.FULLY_VISIBLE) {
			wrongClickedIngredients.Clear ();
			salads [_saladIndex].Hide ();
			ShowSalad ();
		}
	}
	void ShowSalad()
	{

		_saladIndex = _saladRandomizer.getRandom(false);
		_currentSalad = salads[_saladIndex];

		_currentSalad.Show ();
		_currentSalad.OnSaladCompleted += OnSaladCompleted;
		// The voice clip shares the salad's index, so saladSounds must match salads in order.
		_saladSounds[_saladIndex].Play();
		askedSalads++;
	}
	void OnSaladCompleted()
	{
		// Resets the accepted clicks so the next salad can take the same ingredients again.
		alreadyClicked = new List<ObjectSequence> ();
		_goodSound.Play();
		ParticleSystemCleaner starsEffect = Instantiate (starsFX, Vector3.zero, Quaternion.identity);
		starsEffect.ParticleSystemDone += EffectDone;
	}
	void EffectDone(ParticleSystemEvent target)
	{
		if (askedSalads >= saladsToAsk) {
			UnityEngine.Debug.Log ("END GAME GOOD!");
			die (1);
		} else {
			_fadeScreen.FadeInOut (0.7f, 0.5f);
		}
	}
	/// <summary>
	/// A CLICK is ignored for ingredients already accepted for this salad and once the salad is
	/// complete. The ingredient matches the first empty slot that has the same Ingredient value.
	/// </summary>
	void OnSaladSequenceClick(ObjectSequence target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && !alreadyClicked.Contains(target))
		{
			if (_currentSalad.IsCompleted)
			{
				return;
			}
			TableIngredient tableIngredient = target.GetComponent<TableIngredient> ();
			int ingredientIndex = -1;
			for (int i = 0; i < _currentSalad.emptyIngredients.Length; i++) {
				if (_currentSalad.emptyIngredients[i].Ingredient == tableIngredient.Ingredient) {
					ingredientIndex = i;
					break;
				}
			}
			if (ingredientIndex != -1) {
				alreadyClicked.Add(target);
				_goodSound.Play ();
				UnityEngine.Debug.Log ("Good!");
				_currentSalad.ActivateEmptyIngredient (ingredientIndex);
			}
			else {
				// Each wrong ingredient costs a life only on its first click.
				if(!wrongClickedIngredients.Contains(target.gameObject))
				{
					wrongClickedIngredients.Add(target.gameObject);
					UnityEngine.Debug.Log("Wrong ingredient!");
					_wrongSound.Play();
					if (lifeHUD.decreaseLifes() <= 0)
					{
						UnityEngine.Debug.Log("END GAME BAD!");
						die (0);
					}
				}
			}
		}
		else if (type == MouseEventType.ENTER)
		{
			// The hovered sequence's current child is itself a sequence, and its current frame is
			// the one outlined.
			CreateBorder(target.CurrentChild.GetComponent<ObjectSequence>());
		}
		else if (type == MouseEventType.EXIT)
		{
			if(_border)
			{
				Destroy(_border.gameObject);
			}
		}
	}
	/// <summary>
	/// Replaces any earlier outline with a black copy of the frame, scaled to 1.05 and drawn at
	/// sorting order -1 so that it shows as a rim.
	/// </summary>
	void CreateBorder(ObjectSequence target)
	{
		if(_border)
		{
			Destroy(_border.gameObject);
		}
		_border = Instantiate(target.CurrentChild.gameObject).GetComponent<SpriteRenderer>();
		_border.transform.localScale = new Vector3 (1.05f, 1.05f, 1f);
		_border.sortingOrder = -1;
		_border.color = Color.black;
		_border.transform.SetParent(target.CurrentChild.transform);
		_border.transform.localPosition = Vector3.zero;
	}
}
