/*
 * A rectangular hotspot on a page. InitArea stores the metadata and lays a transparent sprite and
 * a matching collider over a rect, and mouse events become click, hover and exit events carrying
 * that metadata, with a grey overlay shown while hovered. InitArea must run before ShowOverlay,
 * since it creates the renderer.
 */
using System;
using UnityEngine;
using EduUtils.Events;

public class ClickablePageArea : MonoBehaviour
{
    public bool CaptureEvents = true;

    [SerializeField, ReadOnly]
    private string _metadata;
    public string Metadata
    {
        get { return _metadata; }
        private set { _metadata = value; }
    }

    private Vector4 _overlayColorVector = new Vector4(0.25f, 0.25f, 0.25f, 0.25f);
    private SpriteRenderer _areaRenderer;

    public void Start()
    {
        gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnBookAreaClick;
        MouseEventProccessor.Instance.captureMouseMouveEvents=true;
    }

    public void InitArea(Rect rect, string metadata)
    {
        Metadata = metadata;
        transform.position = rect.center;

        // Generate a rect of the right size and create a new sprite that we add a spriterenderer to
        var size = 100f;
        var renderingLayer = "layer5";
        Texture2D texture = Resources.Load<Texture2D>("Draw/rect");
        // The texture region is the rect size times 100 pixels, which matches Sprite.Create's
        // default of 100 pixels per unit, so a 2 by 1 rect gives a 200 by 100 region and a 2 by 1
        // world-unit sprite.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, rect.width * size, rect.height * size), new Vector2(0.5f, 0.5f));
        _areaRenderer = gameObject.AddComponent<SpriteRenderer>();
        _areaRenderer.sprite = sprite;
        _areaRenderer.sortingLayerName = renderingLayer;
        // A zero color is fully transparent, so the area stays invisible until it is hovered.
        _areaRenderer.color = Vector4.zero;

        // Add a box collider2d that matches the rect
        BoxCollider2D collider = gameObject.AddComponent<BoxCollider2D>();
        Vector3 spriteSize = _areaRenderer.bounds.size;
        collider.size = spriteSize;
    }

    public event Action<string> OnAreaClick;
    public event Action<string> OnAreaOver;
    public event Action OnAreaExit;

    private void OnBookAreaClick(GameObject target, MouseEventType type)
    {
        // With CaptureEvents set to false, all three events and the overlay are silenced.
        if (type == MouseEventType.CLICK && CaptureEvents)
        {
            OnAreaClick?.Invoke(Metadata);
        }

        if (type == MouseEventType.OVER && CaptureEvents)
        {
            OnAreaOver?.Invoke(Metadata);
            ShowOverlay(true);
        }
        else if (type == MouseEventType.EXIT && CaptureEvents)
        {
            OnAreaExit?.Invoke();
            ShowOverlay(false);
        }
    }

    public void ShowOverlay(bool show)
    {
        _areaRenderer.color = show ? _overlayColorVector : Vector4.zero;
    }

}
