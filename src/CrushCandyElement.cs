/*
 * Abstract base for every board element, holding its grid position, target, type and state flags,
 * and the explode, select and bottom-out hooks each subclass fills in.
 */
using EduUtils.GameUtil;
using UnityEngine;

public abstract class CrushCandyElement : MonoBehaviour {

    public GridPoint position;
    public bool matchable;
    public bool movable;
    public int type;
    public GridPoint target;
    public bool isFalling = false;
    public bool isBlocking;

    public bool willMoveToMatch;

    /**
     * Should explode now or something
     * required for all candy
     */
    public abstract void Explode();
    public abstract void Selected();
    public abstract void UnSelected();
    public abstract bool BottomedOut();

    /// <summary>
    /// Gives, for example, "Type=2 Location=" followed by the position's own text.
    /// </summary>
    public override string ToString() {
        return "Type=" + type.ToString() + " Location=" + position.ToString();
    }
}
