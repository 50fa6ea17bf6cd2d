/*
 * Runs a match game on a grid whose cells each hold one candy as their first child, with row 0 at
 * the top. Repeating invokes push a new column in from the left and drop single candies from
 * above. Clicking two or more connected candies of the same look sends them to the bag, each one
 * raising the meter, and the remaining candies fall into the holes. A full meter on level 0 clears
 * the grid and starts level 1, while on a later level it ends the game. The levels, candyPrefabs
 * and bagMeters arrays are all indexed by currentLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using DG.Tweening;
using EduUtils.Interface;
using EduUtils.Sound;

public class ReduceCandies : MainGameScript {

	public AudioClip goodFX;
	public AudioClip popFX;
	public GameObject[] candyPrefabs;
	public GameObject[] levels;
	public GridRep grid;
	public GameObject[] bagMeters;
	/// <summary>
	/// Added to the meter's y scale for each candy that lands, so starting from 0 about 49 candies
	/// reach the 0.97 win check.
	/// </summary>
	public float increaseAmount = 0.02f;
	public ParticleSystemCleaner candyEffectPrefab;
	public ParticleSystemCleaner goodEffectPrefab;
	public Transform Level1BagTop;
	/// <summary>
	/// Blocks clicks while a level or the game is ending.
	/// </summary>
	public bool canClick;
	private List<GameObject> candiesToRemove;
	private TimeCalculator timeCalc = new TimeCalculator(1f, 0.1f);
	[SerializeField]
	private int currentLevel;
	/// <summary>
	/// Looks picked by PutQ; each spawned candy shows one of these four at random.
	/// </summary>
	int[] candyIndexes = new int[4];
	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip popFXClip;

	// Use this for initialization
	public void Start () {
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		popFXClip = sManager.addSound(popFX, "SFX");
		sManager.getLayerByName("BACKGROUND").Volume = 0.126f;	
		PutQ();
	}

	/// <summary>
	/// Starts a level: the first column arrives at once, then another every 3 s on level 0 or every
	/// 5 s later; single drops come every 5 s (7 s later), starting after one interval.
	/// </summary>
	void PutQ()
	{
		// Picks four values from 1 to 5 (hence the -1) to pick candy looks from.
		Randomizer candyRand = new Randomizer (1, 5, false);
		for(int i = 0; i < candyIndexes.Length; i++)
		{
			candyIndexes[i] = candyRand.getRandom(false)-1;
		}
		float columnInterval = 3f;
		if (currentLevel > 0) {
			columnInterval = 5f;
		}
		float singleCandyInterval = 5f;
		if (currentLevel > 0) {
			singleCandyInterval = 7f;
		}
		InvokeRepeating("GenerateCandies", 0f, columnInterval);
		InvokeRepeating("GenerateSingleCandy", singleCandyInterval, singleCandyInterval);
		canClick = true;
		levels[currentLevel].SetActive(true);
	}

	/// <summary>
	/// Shifts columns one step right and slides a new column into column 0 from 2 units to the
	/// left. The rightmost column's candies slide off and are destroyed after 0.4 s, but only when
	/// IsEmptyColumn finds every bottom cell to its left filled.
	/// </summary>
	void GenerateCandies()
	{
		if (!IsEmptyColumn(grid.cols - 1)) {
			List<GameObject> candiesToDestroy = new List<GameObject>();
			for (int i = 0; i < grid.rows; i++) {
				if (grid [i] [grid.cols - 1].transform.childCount > 0) {
					GameObject candyToDestroy = grid [i] [grid.cols - 1].transform.GetChild (0).gameObject;
					candyToDestroy.transform.parent = null;
					candiesToDestroy.Add (candyToDestroy);
					candyToDestroy.transform.DOMoveX (candyToDestroy.transform.position.x + 2f, 0.3f).SetEase (Ease.Linear);
				}
			}
			if (candiesToDestroy.Count > 0) {
				StartCoroutine (DestroyCandies (candiesToDestroy, 0.4f));
			}
		}

		// Columns are visited right to left, and column j moves only if every bottom cell to its
		// left is filled, so column 0 always moves.
		for(int j = grid.cols - 2; j >= 0; j--)
		{
			if(!IsEmptyColumn(j))
			{
				for(int i = grid.rows - 1; i >= 0; i--)
				{
					if (grid [i] [j].transform.childCount > 0) {
						
						GameObject candyToSwitch = grid [i] [j].transform.GetChild (0).gameObject;
						// Only the column changes here, and CheckNeighbours finds cells from these
						// coordinates.
						candyToSwitch.GetComponent<CandyController> ().yCoord = j + 1;
						candyToSwitch.transform.parent = grid [i] [j + 1].transform;
						candyToSwitch.transform.DOLocalMoveX (0f, 0.3f).SetEase (Ease.Linear);
					}
				}
			}
		}

		for(int i = 0; i < grid.rows; i++)
		{
			Vector3 instPosition = new Vector3 (grid [i] [0].transform.position.x - 2f, grid [i] [0].transform.position.y, grid [i] [0].transform.position.z);
            
			GameObject newCandy = Instantiate (candyPrefabs[currentLevel], instPosition, Quaternion.identity);
			CandyController newCandyController = newCandy.GetComponent<CandyController> ();
			newCandyController.xCoord = i;
			newCandyController.yCoord = 0;
			newCandy.transform.parent = grid [i] [0].transform;
			newCandy.GetOrAddComponent<MouseEventSystem> ().MouseEvent += CandyClicked;
			newCandy.GetComponent<ObjectSequence>().setCurrentChildIndex(candyIndexes[UnityEngine.Random.Range(0,4)]);
			newCandy.transform.DOLocalMoveX (0f, 0.3f).SetEase (Ease.Linear);
		}
	}

	/// <summary>
	/// Drops a candy from 2 units above a random column, from column 1 up, into that column's
	/// lowest empty cell.
	/// </summary>
	void GenerateSingleCandy()
	{
		bool topRowFull = true;
		for(int j = 1; j < grid.cols; j++)
		{
			if(grid[0][j].transform.childCount == 0)
			{
				topRowFull = false;
				break;
			}
		}
		// When no top cell from column 1 onward is empty the method gives up; otherwise some
		// column has room, so the retry loop below can end.
		if(topRowFull)
		{
			return;
		}

		int col = 1;
		int row = grid.rows - 1;
		Randomizer rand = new Randomizer(2, grid.cols, false);
		do
		{
			col = rand.getRandom(false) - 1;
			row = HasColumnSpace(col);
		}while(row == -1);

		Vector3 instPosition = new Vector3 (grid [0] [col].transform.position.x, grid [0] [col].transform.position.y + 2f, grid [0] [col].transform.position.z);
		GameObject newCandy = Instantiate (candyPrefabs[currentLevel], instPosition, Quaternion.identity);
		CandyController newCandyController = newCandy.GetComponent<CandyController> ();
		newCandyController.xCoord = row;
		newCandyController.yCoord = col;
		newCandy.GetOrAddComponent<MouseEventSystem> ().MouseEvent += CandyClicked;
		newCandy.GetComponent<ObjectSequence>().setCurrentChildIndex(candyIndexes[UnityEngine.Random.Range(0,4)]);
		// Parenting the candy right away marks the cell as taken before the fall finishes.
		newCandy.transform.parent = grid [row] [col].transform;
		float animTime = timeCalc.calcTime (newCandy.transform.position, grid [row] [col].transform.position);
		newCandy.transform.DOLocalMoveY (0f, animTime).SetEase (Ease.Linear);
	}

	/// <summary>
	/// Returns the lowest empty row of column j, or -1 when every cell is filled; with 5 rows and
	/// candies in rows 3 and 4 it returns 2.
	/// </summary>
	int HasColumnSpace(int j)
	{
		int rowToReturn = -1;
		for (int i = grid.rows - 1; i >= 0; i--) {
			if(grid[i][j].transform.childCount == 0)
			{
				rowToReturn = i;
				break;
			}
		}
		return rowToReturn;
	}

	IEnumerator DestroyCandies(List<GameObject> candiesToDestroy, float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		foreach (GameObject candy in candiesToDestroy) {
			Destroy(candy);
		}
	}

	/// <summary>
	/// Returns true when any bottom-row cell in columns j-1 down to 0 is empty; for j = 0 there are
	/// no such columns, so it returns false.
	/// </summary>
	bool IsEmptyColumn(int j)
	{
		bool hasEmptyCell = false;
		for (int i = j - 1; i >= 0; i--) {
			if (grid [grid.rows - 1] [i].transform.childCount == 0) {
				hasEmptyCell = true;
				break;
			}
		}
		return hasEmptyCell;
	}

	/// <summary>
	/// Acts only on a connected group of at least two. Each candy is unparented at once so its cell
	/// reads as empty, flies to the bag top in half the calculated time, then drops 3 units while
	/// shrinking over 0.4 s before DestroyCandyInBag removes it.
	/// </summary>
	void CandyClicked(GameObject target, MouseEventType type)
	{
		if(type == MouseEventType.CLICK && canClick)
		{
			candiesToRemove = new List<GameObject> ();
			CheckNeighbours(target);
			if(candiesToRemove.Count > 1)
			{
				sManager.Play(popFXClip);
				foreach(GameObject candy in candiesToRemove)
				{
					candy.transform.parent = null;
					foreach(SpriteRenderer rend in candy.GetComponentsInChildren<SpriteRenderer>())
					{
						rend.sortingLayerName = "Foreground9";
					}
					candy.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground9";
					float animTime = timeCalc.calcTime(candy.transform.position, Level1BagTop.position) / 2f;
					candy.transform.DOMove(Level1BagTop.position, animTime).SetEase(Ease.Linear);
					candy.transform.DOMoveY(Level1BagTop.position.y - 3f, 0.4f).SetEase(Ease.Linear).SetDelay(animTime);
					candy.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.Linear).SetDelay(animTime);
					StartCoroutine(DestroyCandyInBag(candy, animTime + 0.4f));
				}
				// The meter is read before this group's candies raise it, so the click after the
				// one that reaches 0.97 is what ends the level.
				if(bagMeters[currentLevel].transform.localScale.y >= 0.97f)
				{
					sManager.Play(goodFXClip);
					if(currentLevel == 0)
					{
						// Spawning stops here, and GoodEffectDone advances the level once the win
						// effect ends.
						CancelInvoke();
						UnityEngine.Debug.Log("LEVEL 1 COMPLETE");
						canClick = false;
						ParticleSystemCleaner effect = Instantiate(goodEffectPrefab, new Vector3(Level1BagTop.position.x, Level1BagTop.position.y - 5f, Level1BagTop.position.z), Quaternion.identity);
						effect.ParticleSystemDone += GoodEffectDone;
					}
					else
					{
						EndGame();
					}
				}
				else
				{
					Invoke("MoveCandiesDown", 0.1f);
				}
			}
		}
	}
	/// <summary>
	/// Clears every candy left in the grid, shows the next level object and restarts spawning.
	/// </summary>
	void GoodEffectDone(ParticleSystemEvent target)
	{
		for(int i = 0; i < grid.rows; i++)
		{
			for(int j = 0; j < grid.cols; j++)
			{
				if(grid[i][j].transform.childCount > 0)
				{
					GameObject candy = grid [i] [j].transform.GetChild (0).gameObject;
					candy.transform.parent = null;
					Destroy(candy);
				}
			}
		}
		levels [currentLevel].SetActive (false);
		currentLevel++;
		levels [currentLevel].SetActive (true);
		PutQ();
	}
	void EndGame()
	{
		CancelInvoke();
		UnityEngine.Debug.Log("END GAME GOOD");
		canClick = false;
		die (1);
	}
	/// <summary>
	/// Runs when the candy's flight ends: spawns the effect and raises the meter, capped at 1.02,
	/// so 1.01 + 0.02 is stored as 1.02.
	/// </summary>
	IEnumerator DestroyCandyInBag(GameObject candy, float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		Destroy (candy);
		Instantiate(candyEffectPrefab, new Vector3(Level1BagTop.position.x, Level1BagTop.position.y - 1.5f, Level1BagTop.position.z), Quaternion.identity);
		bagMeters[currentLevel].transform.localScale = new Vector3 (bagMeters [currentLevel].transform.localScale.x,
		                                            bagMeters [currentLevel].transform.localScale.y + increaseAmount,
		                                            bagMeters [currentLevel].transform.localScale.z);
		if (bagMeters [currentLevel].transform.localScale.y > 1.02f) {
			bagMeters [currentLevel].transform.localScale = new Vector3 (bagMeters [currentLevel].transform.localScale.x,
			                                             1.02f,
			                                             bagMeters [currentLevel].transform.localScale.z);
		}
	}

	/// <summary>
	/// Does a depth-first flood fill over the four neighbours that share the same child index; the
	/// Contains check keeps any candy from being added twice.
	/// </summary>
	void CheckNeighbours(GameObject target)
	{
		candiesToRemove.Add(target);
		CandyController targetController = target.GetComponent<CandyController> ();
		ObjectSequence targetSequence = target.GetComponent<ObjectSequence> ();
		if (targetController.xCoord - 1 >= 0) {
			if(grid[targetController.xCoord - 1][targetController.yCoord].transform.childCount > 0)
			{
				GameObject nextTarget = grid[targetController.xCoord - 1][targetController.yCoord].transform.GetChild(0).gameObject;
				if(!candiesToRemove.Contains(nextTarget) && nextTarget.GetComponent<ObjectSequence>().CurrentChildIndex == targetSequence.CurrentChildIndex)
				{
					CheckNeighbours(nextTarget);
				}
			}
		}
		if (targetController.yCoord + 1 < grid.cols) {
			if(grid[targetController.xCoord][targetController.yCoord + 1].transform.childCount > 0)
			{
				GameObject nextTarget = grid[targetController.xCoord][targetController.yCoord + 1].transform.GetChild(0).gameObject;
				if(!candiesToRemove.Contains(nextTarget) && nextTarget.GetComponent<ObjectSequence>().CurrentChildIndex == targetSequence.CurrentChildIndex)
				{
					CheckNeighbours(nextTarget);
				}
			}
		}
		if (targetController.xCoord + 1 < grid.rows) {
			if(grid[targetController.xCoord + 1][targetController.yCoord].transform.childCount > 0)
			{
				GameObject nextTarget = grid[targetController.xCoord + 1][targetController.yCoord].transform.GetChild(0).gameObject;
				if(!candiesToRemove.Contains(nextTarget) && nextTarget.GetComponent<ObjectSequence>().CurrentChildIndex == targetSequence.CurrentChildIndex)
				{
					CheckNeighbours(nextTarget);
				}
			}
		}
		if (targetController.yCoord - 1 >= 0) {
			if(grid[targetController.xCoord][targetController.yCoord - 1].transform.childCount > 0)
			{
				GameObject nextTarget = grid[targetController.xCoord][targetController.yCoord - 1].transform.GetChild(0).gameObject;
				if(!candiesToRemove.Contains(nextTarget) && nextTarget.GetComponent<ObjectSequence>().CurrentChildIndex == targetSequence.CurrentChildIndex)
				{
					CheckNeighbours(nextTarget);
				}
			}
		}
	}

	/// <summary>
	/// Moves each candy to the lowest empty cell below it. Rows are visited bottom to top and each
	/// candy is reparented at once, so higher candies see the cells already taken: with 5 rows,
	/// candies in rows 2 and 1 go to rows 4 and 3.
	/// </summary>
	void MoveCandiesDown()
	{
		List<GameObject> candiesToMove = new List<GameObject> ();
		for (int j = grid.cols - 1; j >= 0; j--) {
			for (int i = grid.rows-2 ; i >= 0; i--) {
				if(grid[i][j].transform.childCount > 0)
				{
					int newXCoord = GetNewXCoord(i,j);
					if(newXCoord >= 0)
					{
						GameObject candyToMove = grid[i][j].transform.GetChild(0).gameObject;
						candiesToMove.Add(candyToMove);
						candyToMove.transform.parent = grid[newXCoord][j].transform;
						candyToMove.GetComponent<CandyController>().xCoord = newXCoord;
					}
				}
			}
		}
		foreach (GameObject candy in candiesToMove) {
			// After reparenting, localPosition is the offset from the new cell, and that offset
			// sets the fall time.
			float animTime = timeCalc.calcTime (candy.transform.localPosition, Vector3.zero);
			candy.transform.DOLocalMoveY (0f, animTime).SetEase (Ease.Linear);
		}
	}

	/// <summary>
	/// Returns the lowest empty row below row i in column j, scanning up from the bottom, or -1 if
	/// there is none.
	/// </summary>
	int GetNewXCoord(int i, int j)
	{
		int rowToReturn = -1;
		for (int k = grid.rows - 1; k >= i+1; k--) {
			if(grid[k][j].transform.childCount == 0)
			{
				rowToReturn = k;
				break;
			}
		}
		return rowToReturn;
	}
}
