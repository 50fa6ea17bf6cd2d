/*
 * Draws a black hover outline behind an object: the mouse handler makes the outline on enter,
 * removes it on exit and remakes it on over if it is missing. The outline is a child clone without
 * a collider or CakeElement, tinted black, drawn at sorting order -1 and scaled 5% wider and 2.5%
 * taller.
 */
using EduUtils.Events;
using UnityEngine;

public class CakeElement : MonoBehaviour
{
    private GameObject _border;

    public void Start()
    {
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += HandleMouseEvent;
    }

    private void HandleMouseEvent(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.ENTER)
            CreateBorder(target);
        else if (type == MouseEventType.EXIT)
        {
            if (_border)
                Destroy(_border);
        }
        else if (type == MouseEventType.OVER)
        {
            if (!_border)
                CreateBorder(target);
        }
    }

    private void CreateBorder(GameObject target)
    {
        if (_border) Destroy(_border);
        _border = Instantiate(target, target.transform);
        _border.transform.localPosition = Vector3.zero;
        Destroy(_border.GetComponent<BoxCollider2D>());
        Destroy(_border.GetComponent<CakeElement>());
        var spriteRenderer = _border.GetComponent<SpriteRenderer>();
        spriteRenderer.color = Color.black;
        spriteRenderer.sortingOrder = -1;
        _border.transform.localScale = new Vector3(1.05f, 1.025f, 1f);
    }
}
