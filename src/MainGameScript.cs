using UnityEngine;

/// <summary>
/// How a game ended; die(0) and die(1) stand for BAD and GOOD.
/// </summary>
public enum Outcome
{
    BAD = 0,
    GOOD = 1
}

/// <summary>
/// Base of every mini-game. die ends the game once: the first outcome wins, later calls are ignored.
/// </summary>
public abstract class MainGameScript : MonoBehaviour
{
    protected bool gameIsDead;

    public void die(int outcome)
    {
        die((Outcome)outcome);
    }

    public void die(Outcome outcome)
    {
        if (gameIsDead) return;
        gameIsDead = true;
        Debug.Log("die: " + outcome);
    }
}
