/*
 * Base for a level in the jar-fruit game: Init shows the root object and Hide hides it, and
 * subclasses raise match, completion and click events through the protected OnOn helpers, which
 * skip invoking when nobody listens.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class AbstractJarFruitLevel : MonoBehaviour
{
    [SerializeField]
    private GameObject _root;
    
    public event UnityAction<bool, System.Type> OnMatch;
    public event UnityAction OnLevelComplete;
    public event UnityAction OnClick;
    
    protected GameObject Root => _root;
    
    public virtual void Init()
    {
        _root.SetActive(true);
    }

    public virtual void Hide()
    {
        _root.SetActive(false);
    }
    
    protected virtual void OnOnMatch(bool matched, System.Type levelType)
    {
        OnMatch?.Invoke(matched, levelType);
    }

    protected virtual void OnOnLevelComplete()
    {
        OnLevelComplete?.Invoke();
    }

    protected virtual void OnOnClick()
    {
        OnClick?.Invoke();
    }
}
