/*
 * Runs a match-three board that pays into four fruit jars. Candies spawn in invisibleGrid, drop
 * into grid, swap when two neighbouring cells are clicked, and explode in runs of three or more. A
 * removed candy's fruit may fly into its jar, and the jar fills a step at a time until all jars
 * are full and the level completes. Init hooks the cell clicks and spawns the first candies, then
 * each Update moves spawned candies in, explodes matches, applies gravity and refills the board
 * once nothing is falling. A candy's grid cell is its parent transform, so occupancy is read from
 * child counts; in position and target, x is the row, growing downward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;
using Grid = EduUtils.GameUtil.GridRep;
using EduUtils.Events;

public class FruitCrushLevel : AbstractJarFruitLevel
{
	#region ++++++++++++++++++Private Fields++++++++++++++++++++

	/// <summary>
	/// Multiplies the distance-based duration from timeCalc for every fall or swap tween; 1.0
	/// leaves it unchanged.
	/// </summary>
	private const float MOVE_EASE_TIME_SCALE = 1.0f;
	/// <summary>
	/// Seconds between Explode on a matched candy and RemoveMe untracking and destroying it.
	/// </summary>
	private const float EXPLODE_REMOVE_DELAY = 0.8f;

	/// <summary>
	/// UP, DOWN, LEFT and RIGHT collect up to two cells in one direction, while UP_DOWN and
	/// LEFT_RIGHT collect the one neighbour on each side, so a candy in the middle of a run is also
	/// found.
	/// </summary>
	private enum CheckDirection
	{
		UP,
		DOWN,
		UP_DOWN,
		LEFT,
		RIGHT,
		LEFT_RIGHT
	}
	private const float FRUIT_FLY_TIME = 1.0f;
	private const float FRUIT_HIDE_DELAY = 0.8f;

	#endregion

	#region ++++++++++++++++++Public Fields++++++++++++++++++++

	public Grid grid;
	/// <summary>
	/// Spawn grid with the same indices as grid; a candy under one of its cells is moved into the
	/// matching grid cell by Update.
	/// </summary>
	public Grid invisibleGrid;
	public ICandyGenerator generator;
	public static FruitCrushLevel instance;
	public GameObject[] bottleJams;
	public GameObject[] bottleOkSigns;
	public GameObject[] bottleGoodEffects;

	#endregion

	#region ++++++++++++++++++Private Properties++++++++++++++++++++

	[SerializeField]
	private float jarFillValue = 10.0f;
	public TimeCalculator timeCalc = new TimeCalculator(6.02f, 1f);

	private CrushCandyElement _selectedCandy;

	[SerializeField]
	private int currentLevel;

	private SelectableGameObject numberClicked;
	private bool IsLevelDone;

	#endregion

	#region ++++++++++++++++++++Properties+++++++++++++++++++

	public event UnityAction OnJarFilled;

	public bool game_enabled = true;

	#endregion

	#region ++++++++++++++++++++Fields+++++++++++++++++++++++++

	private readonly List<CrushCandyElement> candyElements = new List<CrushCandyElement>();
	/// <summary>
	/// One flag per jar, indexed by the fruit index parsed in RemoveMe, so valid indices are 0 to
	/// 3.
	/// </summary>
	private readonly bool[] isBottleFull = new bool[4];

	#endregion
	public override void Init()
	{
		base.Init();
		instance = this;

		// Every cell gets a MouseEventSystem, added when missing, that routes clicks to CellClick.
		for (var i = grid.rows - 1; i >= 0; i--) {
			for (var j = grid.cols - 1; j >= 0; j--) {
				var cell = grid[i][j];

				var mouseEvent = cell.GetComponent<MouseEventSystem>();
				if (!mouseEvent) mouseEvent = cell.AddComponent<MouseEventSystem>();
				mouseEvent.MouseEvent += CellClick;
			}
		}

		FillEmptySpaces();

		game_enabled = true;
	}



	/// <summary>
	/// Setting the same candy again returns early, so Selected and UnSelected are not re-fired; a
	/// new value first deselects the old candy.
	/// </summary>
	private CrushCandyElement selectedCandy
	{
		get => _selectedCandy;
		set
		{
			if (value == _selectedCandy) return;
			if (_selectedCandy) _selectedCandy.UnSelected();
			_selectedCandy = value;
			if (_selectedCandy) _selectedCandy.Selected();
		}
	}

	void Update()
	{
		if(!game_enabled) return;
		bool hasValidMove		= false;
		bool hasFallingObjects 	= false;

		List<CrushCandyElement> matchElements = null;

		foreach (var element in candyElements) {
			// A candy whose third ancestor is invisibleGrid was just spawned by FillEmptySpaces;
			// it is reparented to the grid cell at its target and tweened to the cell centre.
			if (element &&
			    element.transform.parent &&
			    element.transform.parent.parent &&
			    element.transform.parent.parent.parent == invisibleGrid.transform) {
				hasValidMove = true;
				element.isFalling = true;
				element.transform.parent = grid[element.target.x][element.target.y].transform;
				element.position = element.target;
				// Moving by minus the local position ends at the cell centre; DoneFall clears
				// isFalling once the tween finishes.
				element.transform
					   .DOBlendableLocalMoveBy(Vector3.zero - element.transform.localPosition, 	// Destination 		
											timeCalc.calcTime(element.transform.localPosition, Vector3.zero) * MOVE_EASE_TIME_SCALE)			// Time
					   .SetEase(Ease.Linear)
					   .OnComplete(() => { DoneFall(element); });
			} else {
				if (!hasValidMove && element && CheckHasValidMoves(element))
					hasValidMove = true;
			}

			if(element){
				// matchElements keeps the last run of three or more found in this pass, and
				// OnOnMatch is raised for every run found.
				var match = GetMatch(element);
				if (match.Count >= 3) {
					matchElements = match;
					OnOnMatch(true, typeof(FruitCrushLevel));
				}
			}
		}

		if (matchElements!= null) {
			foreach (var candy in matchElements) {
				if (candy) {
					(candy as AiurelCrushElement)?.Explode();
					StartCoroutine(RemoveMe(candy.gameObject, EXPLODE_REMOVE_DELAY));
				}
			}
		}

		// Gravity pass: a settled candy's target walks down one row at a time while the next cell
		// is empty. Example: at (1,2) with (2,2) and (3,2) empty and (4,2) filled, target becomes
		// (3,2).
		var toRemove = ListPool<CrushCandyElement>.Get();
		foreach (var element in candyElements) {
			if (element) {
				if (!element.isFalling && !element.isBlocking) {
					if (grid.hasBelow(element.position)) {
						var isDone = false;
						while (!isDone) {
							if (grid.hasBelow(element.target)) {
								var nextTarget = new GridPoint(element.target.x + 1, element.target.y);
								if (HasCandy(nextTarget)) {
									isDone = true;
							} else {
									element.target = nextTarget;
								}
							}
							else {
								isDone = true;
							}
						}
					} else if (element.BottomedOut()) {
						toRemove.Add(element);
					}

					// Also picks up swaps, since CellClick only sets target and parents; this is
					// where the swap tween starts.
					if (element.position != element.target) {
						element.position = element.target;
						element.transform.parent = grid[element.position.x][element.position.y].transform;
						element.isFalling = true;
						element.transform
					   .DOBlendableLocalMoveBy(Vector3.zero - element.transform.localPosition, 	// Destination 		
											timeCalc.calcTime(element.transform.localPosition, Vector3.zero) * MOVE_EASE_TIME_SCALE)			// Time
					   .SetEase(Ease.Linear)
					   .OnComplete(() => { DoneFall(element); });
					}
				}

				if (element.isFalling) hasFallingObjects = true;
			}
		}

		// Removal waits until after the loop because changing candyElements while enumerating it
		// throws.
		if (toRemove.Count > 0) {
			foreach (var element in toRemove) {
				candyElements.Remove(element);
			}
		}
		ListPool<CrushCandyElement>.Release(toRemove);

		// Refilling waits until nothing is falling, so new candies are not spawned above cells
		// still settling.
		if (!hasFallingObjects) FillEmptySpaces();
	}

	/// <summary>
	/// The first click selects a movable candy. A second click on the same candy or on a
	/// non-neighbour clears the selection, and a click on a neighbour swaps the two only if either
	/// new position would form a run.
	/// </summary>
	private void CellClick(GameObject target, MouseEventType type)
	{
		if (type != MouseEventType.MouseDown || !game_enabled || !target) return;
		OnOnClick();

		// Return in case this is not a candy cell
		if (!target.TryGetComponentInChildren(out CrushCandyElement element) || !element) return;

		if (element.isFalling || element.isBlocking) return;

		if (!selectedCandy) {
			if (element.movable) {
				SelectCell(target);
				selectedCandy = element;
			}
		} else {
			if (selectedCandy == element ||
			    !grid.isNeighbor(element.position, selectedCandy.position)) {
				selectedCandy = null;
				SelectCell(null);
			} else {
				var targetMatch = WillCauseMatch(element.position, selectedCandy);
				var originMatch = WillCauseMatch(selectedCandy.position, element);

				if (targetMatch || originMatch) {
					selectedCandy.UnSelected();

					var startTransform = selectedCandy.transform;
					var secondTransform = element.transform;

					// Parents are swapped at once, so HasCandy sees both cells occupied while
					// Update's gravity pass tweens each candy to its new target.
					Transform nextStartParent, nextSecondParent;
					nextStartParent = element.transform.parent;
					nextSecondParent = selectedCandy.transform.parent;
					startTransform.parent = nextStartParent;
					secondTransform.parent = nextSecondParent;


					var cachedPos = selectedCandy.position;
					selectedCandy.target = element.position;
					element.target = cachedPos;

					// While set, IsMatch rejects these candies, so no run fires mid-slide;
					// DoneFall clears the flag.
					selectedCandy.willMoveToMatch = targetMatch;
					element.willMoveToMatch = originMatch;

					selectedCandy = null;
					SelectCell(null);
				} else {
					selectedCandy = null;
					SelectCell(null);
					Debug.Log("Bad click!");
				}
			}
		}
	}

	private void SelectCell(GameObject cell)
	{

	}

	/// <summary>
	/// True only when every cell above target in its column (rows 0 to x-1) is empty, so spawning
	/// fills a column's empty cells from the top only.
	/// </summary>
	private bool CanGoDown(GridPoint target)
	{
		for (int i = 0; i < target.x; i++) {
			if (HasCandy(new GridPoint(i, target.y))) return false;	
		}

		return true;
	}

	/// <summary>
	/// Scans bottom-up and spawns into the invisibleGrid cell with the same index, setting both
	/// position and target to the grid point that Update will move the candy into.
	/// </summary>
	private void FillEmptySpaces()
	{
		if (!game_enabled)
		{
			return;
		}
		for (var i = grid.rows - 1; i >= 0; i--) {
			for (var j = grid.cols - 1; j >= 0; j--) {
				var point = new GridPoint(i, j);
				if (!HasCandy(point) && CanGoDown(point)) {
					// Instantiated with world position kept, then snapped to the spawn cell's
					// centre.
					var candy = Instantiate(generator.getElement(), invisibleGrid[i][j].transform, true);
					candy.target = point;
					candy.DOPause();
					candy.position = point;
					candy.transform.localPosition = Vector3.zero;
					candyElements.Add(candy);
					// Names come from the list count, so they can repeat after candies are
					// removed.
					candy.name = "candy" + candyElements.Count;
				}
			}
		}
	}

	private bool HasCandy(GridPoint position)
	{
		// Any child counts as occupancy, not just candies.
		return grid[position.x][position.y].transform.childCount > 0 ;
	}

	/// <summary>
	/// True if this candy, placed in any neighbouring cell, would complete a run in some direction.
	/// </summary>
	private bool CheckHasValidMoves(CrushCandyElement candy)
	{
		var neighbours = grid.getNeighbors(candy.position);
		foreach (var neighbour in neighbours) {
			foreach (CheckDirection direction in Enum.GetValues(typeof(CheckDirection))) {
				var elements = GetElements(neighbour, direction);
				if (!elements.Contains(candy)) elements.Add(candy);
				if (IsMatch(elements)) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks whether injected, placed at origin, would complete a run in any direction; the
	/// Contains check stops it being counted twice.
	/// </summary>
	private bool WillCauseMatch(GridPoint origin, CrushCandyElement injected)
	{
		foreach (CheckDirection direction in Enum.GetValues(typeof(CheckDirection))) {
			var elements = GetElements(origin, direction);
			if (!elements.Contains(injected)) elements.Add(injected);
			if (IsMatch(elements)) return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the candies found around position for one direction, excluding the candy at position
	/// itself. Example: RIGHT from (2,1) on a 4-column grid reads (2,2) and (2,3).
	/// </summary>
	private List<CrushCandyElement> GetElements(GridPoint position, CheckDirection direction)
	{
		var elements = new List<CrushCandyElement>();

		bool TryGetElement(GridPoint p, out CrushCandyElement e)
		{
			e = null;
			if (!HasCandy(p)) return false;
			e = grid[p.x][p.y].GetComponentInChildren<CrushCandyElement>();
			return e;
		}

		void CheckSteps(Func<GridPoint, bool> canStep, Func<GridPoint, GridPoint> step)
		{
			var current = position;
			// Two steps plus the candy at position make the three needed for a match.
			for (var i = 1; i <= 2; i++) {
				if (!canStep(current)) break;

				var next = step(current);
				// An empty cell adds nothing but the walk still continues, so that direction then
				// yields fewer than two elements.
				if (TryGetElement(next, out var elem))
					elements.Add(elem);

				current = next;
			}
		}

		switch (direction) {
			case CheckDirection.UP:
				CheckSteps(p => grid.hasAbove(p),
				           p => new GridPoint(p.x - 1, p.y));
				break;

			case CheckDirection.DOWN:
				CheckSteps(p => grid.hasBelow(p),
				           p => new GridPoint(p.x + 1, p.y));
				break;

			case CheckDirection.LEFT:
				CheckSteps(p => grid.hasToLeft(p),
				           p => new GridPoint(p.x, p.y - 1));
				break;

			case CheckDirection.RIGHT:
				CheckSteps(p => grid.hasToRight(p),
				           p => new GridPoint(p.x, p.y + 1));
				break;

			case CheckDirection.UP_DOWN:
				if (grid.hasAbove(position) &&
				    TryGetElement(new GridPoint(position.x - 1, position.y), out var up))
					elements.Add(up);

				if (grid.hasBelow(position) &&
				    TryGetElement(new GridPoint(position.x + 1, position.y), out var down))
					elements.Add(down);
				break;

			case CheckDirection.LEFT_RIGHT:
				if (grid.hasToLeft(position) &&
				    TryGetElement(new GridPoint(position.x, position.y - 1), out var left))
					elements.Add(left);

				if (grid.hasToRight(position) &&
				    TryGetElement(new GridPoint(position.x, position.y + 1), out var right))
					elements.Add(right);
				break;
		}

		return elements;
	}

	/// <summary>
	/// A run needs at least three entries, all of the first entry's type, matchable, and not
	/// blocking, falling or moving to a match.
	/// </summary>
	private bool IsMatch(List<CrushCandyElement> elements)
	{
		if (elements == null || elements.Count < 3) return false;
		var startElement = elements[0];
		if (!startElement) return false;
		var type = startElement.type;
		foreach (var element in elements) {
			if (!element)
				return false;
			if (element.type != type || !element.matchable || element.isBlocking || element.isFalling ||
			    element.willMoveToMatch)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Flood-fills a match: every run through element adds its members to the shared list, then
	/// recurses from each new member. The Contains check ends cycles, and falling candies are
	/// neither added nor expanded. The result is empty when no direction forms a run.
	/// </summary>
	private List<CrushCandyElement> GetMatch(CrushCandyElement element, List<CrushCandyElement> elements = null)
	{
		if (elements == null)
			elements = new List<CrushCandyElement>();

		var subElements = new List<CrushCandyElement>();

		foreach (CheckDirection direction in Enum.GetValues(typeof(CheckDirection)))
		{
			var elems = GetElements(element.position, direction);
			elems.Add(element); 

			if (IsMatch(elems))
				subElements.AddRange(elems);
		}

		foreach (var sub in subElements) {
			if (sub && !elements.Contains(sub) && !sub.isFalling) {
				elements.Add(sub);
				GetMatch(sub, elements);
			}
		}

		return elements;
	}

	/// <summary>
	/// Called from each fall or swap tween's completion; a candy destroyed mid-tween is skipped.
	/// </summary>
	private void DoneFall(CrushCandyElement candy)
	{
		if (!candy) return;
		candy.willMoveToMatch = false;
		candy.isFalling = false;
	}

	/// <summary>
	/// After the delay, stops tracking the candy and reads its third child as the fruit. The part
	/// of the fruit's name before the first underscore is the jar index, so "1_a" feeds jar 1.
	/// </summary>
	private IEnumerator RemoveMe(GameObject target, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		var element = target ? target.GetComponent<CrushCandyElement>() : null;
		if(element)	candyElements.Remove(element);

		if (!target || target.transform.childCount < 3) {
			if(target) Destroy(target);
			yield break;
		}

		var fruit = target.transform.GetChild(2).gameObject;
		if (!fruit) {
			Destroy(target);
			yield break;
		}

		var splitted = fruit.name.Split('_');
		if (splitted.Length == 0 || !int.TryParse(splitted[0],out var fruitIndex)) {
			Debug.LogWarning($"Cannot parse fruit index from name: {fruit.name}");
			Destroy(target);
			yield break;
		}

		if (!InRange(fruitIndex, 0, isBottleFull.Length - 1))
		{
			Debug.LogWarning($"Fruit index {fruitIndex} out of range.");
			Destroy(target);
			yield break;
		}

		// If the jar is already full, we don't want to fill it again.
		if (!isBottleFull[fruitIndex])
		{
			// Detaching the fruit lets it outlive Destroy(target) below and fly to the jar's ok
			// sign on a raised sorting layer.
			fruit.transform.parent = null;
			var renderer = fruit.GetComponent<SpriteRenderer>();
			if (renderer) renderer.sortingLayerName = "Foreground11";
			fruit.transform.DOMove(bottleOkSigns[fruitIndex].transform.position, FRUIT_FLY_TIME)
				.SetEase(Ease.Linear);
			fruit.transform.DOScale(Vector3.zero, 0.2f).SetDelay(FRUIT_HIDE_DELAY).SetEase(Ease.Linear);
			// Waits just past the flight time, so the fruit has arrived before the jar level
			// moves.
			StartCoroutine(FillTheJar(fruit, fruitIndex, FRUIT_FLY_TIME + 0.01f));
		}
			
		// The candy is destroyed whether or not a fruit flew out.
		Destroy(target);
	}

	// sends command to smoothly increase the fullness of the jar - jarFillValue should be tweakable...
	private IEnumerator FillTheJar(GameObject fruit, int fruitIndex, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		if (fruit)
		{
			Destroy(fruit);
		}

		var jam = bottleJams[fruitIndex].GetComponent<ScalingBar>();
		// A fill still running for this jar is completed first, so fruits that land together
		// each add their own step.
		DOTween.Kill(jam, true);
		var currPercentage = jam.precentage;
		// Each fruit adds jarFillValue, capped at 100: with the default of 10, a jar at 95 goes to
		// 100.
		var nextPercentage = Mathf.Clamp(currPercentage + jarFillValue, 0.0f, 100.0f);

		// SetTarget(jam) ties this tween to the jar, so DOTween.Kill(jam, true) above can complete
		// it early.
		DOTween.To(()=>currPercentage, x => currPercentage = x, nextPercentage, 0.2f)
			.SetTarget(jam)
			.OnUpdate(()=> { jam.precentage = currPercentage; })
			.SetEase(Ease.Linear)
			.OnComplete(() => {
				// Only the first tween that reaches 100 marks the jar full, so OnJarFilled is
				// raised once a jar even when fruits already in flight land after it.
				if (jam.precentage >= 100.0f && !isBottleFull[fruitIndex]) {
					isBottleFull[fruitIndex] = true;
					bottleGoodEffects[fruitIndex].SetActive(true);
					bottleOkSigns[fruitIndex].SetActive(true);
					OnJarFilled?.Invoke();
				}

				// The win check runs after every fill step, not only when a jar becomes full.
				CheckWin();
			});
	}

	/// <summary>
	/// Raises OnOnLevelComplete once, when every jar flag is set; IsLevelDone blocks repeats.
	/// </summary>
	void CheckWin()
	{
		if (IsLevelDone) return;
		var allJarIsFilled = true;
		foreach (var jarIsFilled in isBottleFull) {
			if (!jarIsFilled) {
				allJarIsFilled = false;
				break;
			}
		}

		if (allJarIsFilled) {
			IsLevelDone = true;
			OnOnLevelComplete();
		}
	}

	private static bool InRange(int value, int min, int max)
	{
		return value >= min && value <= max;
	}
}

/// <summary>
/// One static stack per element type; Get returns a cleared list or a new one with room for 8, and
/// Release clears a list before pooling it.
/// </summary>
internal static class ListPool<T>
{
	private static readonly Stack<List<T>> pool = new Stack<List<T>>();

	public static List<T> Get()
	{
		if (pool.Count == 0) return new List<T>(8);
		var list = pool.Pop();
		list.Clear();
		return list;
	}

	public static void Release(List<T> list)
	{
		if (list == null) return;
		list.Clear();
		pool.Push(list);
	}
}

public static class ComponentExtensions
{
	/// <summary>
	/// False when go is null or destroyed or no component is found on go or its children; the
	/// Component's Unity boolean conversion gives the result.
	/// </summary>
	public static bool TryGetComponentInChildren<T>(this GameObject go, out T component) where T : Component
	{
		component = go ? go.GetComponentInChildren<T>() : default;
		return component;
	}
}

/// <summary>
/// Supplies the prefab component that FillEmptySpaces instantiates for each new candy.
/// </summary>
public abstract class ICandyGenerator : MonoBehaviour
{
	public abstract CrushCandyElement getElement();
	protected ICandyGenerator() { }
}
