using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ScrollingBackground : MonoBehaviour
{
    [SerializeField] private Vector2 scrollSpeed = new Vector2(0.5f, 0f);
    private Material _material;
    private Vector2 _offset;

    void Awake()
    {
        // Renderer.material creates a per-renderer material instance, so scrolling does not affect
        // other objects sharing the asset.
        _material = GetComponent<Renderer>().material;
        _offset = Vector2.zero;
    }

    void Update()
    {
        // The offset grows without limit. A wrapping texture makes it appear to loop.
        _offset += scrollSpeed * Time.deltaTime;
        _material.mainTextureOffset = _offset;
    }

    void OnDestroy()
    {
        // The instance made by Renderer.material is this object's own, so it goes with it.
        Destroy(_material);
    }
}
