using System.Collections.Generic;
using EduUtils.Common;
using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Reads the mouse once a frame and sends the events to the receivers (MouseEventSystem,
    /// GenericMouseEvent) of the topmost object under the pointer: DOWN when the left button goes
    /// down, CLICK when it comes up over the object it went down on, and, with
    /// captureMouseMouveEvents on, ENTER / OVER (each following frame) / EXIT.
    /// The object under the pointer is found among the colliders of the enabled receivers:
    /// the collider with the highest SpriteRenderer sortingOrder wins (the renderer on the
    /// collider's object, else the first active one below it), then the one with the smaller z
    /// (nearer the camera). A collider belongs to the nearest object, itself or a parent, that has
    /// an enabled receiver.
    /// </summary>
    public class MouseEventProccessor : MonoBehaviour
    {
        private static MouseEventProccessor _instance;
        private static readonly List<MouseEventReceiver> Receivers = new List<MouseEventReceiver>();

        /// <summary>Turns on ENTER, OVER and EXIT.</summary>
        public bool captureMouseMouveEvents;

        private GameObject _pressed;
        private GameObject _hovered;

        /// <summary>The processor of the scene, created on its own GameObject when first needed.</summary>
        public static MouseEventProccessor Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("MouseEventProccessor").AddComponent<MouseEventProccessor>();
                }

                return _instance;
            }
        }

        internal static void Register(MouseEventReceiver receiver)
        {
            if (!Receivers.Contains(receiver))
            {
                Receivers.Add(receiver);
            }

            // Somebody has to read the mouse for the receiver.
            _ = Instance;
        }

        internal static void Unregister(MouseEventReceiver receiver)
        {
            Receivers.Remove(receiver);
        }

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
        }

        private void Update()
        {
            // A second processor in the scene stays idle, so no event is sent twice.
            if (_instance != this)
            {
                return;
            }

            Camera cam = EDUCam.SceneCamera;
            if (cam == null)
            {
                return;
            }

            Vector2 point = cam.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
            GameObject hit = FindTopmost(point);

            if (captureMouseMouveEvents)
            {
                if (hit != _hovered)
                {
                    GameObject left = _hovered;
                    _hovered = hit;
                    if (left != null)
                    {
                        Send(left, MouseEventType.EXIT);
                    }

                    if (hit != null)
                    {
                        Send(hit, MouseEventType.ENTER);
                    }
                }
                else if (hit != null)
                {
                    Send(hit, MouseEventType.OVER);
                }
            }

            if (UnityEngine.Input.GetMouseButtonDown(0))
            {
                _pressed = hit;
                if (hit != null)
                {
                    Send(hit, MouseEventType.DOWN);
                }
            }

            if (UnityEngine.Input.GetMouseButtonUp(0))
            {
                if (hit != null && hit == _pressed)
                {
                    Send(hit, MouseEventType.CLICK);
                }

                _pressed = null;
            }
        }

        private static GameObject FindTopmost(Vector2 point)
        {
            Receivers.RemoveAll(r => r == null);

            var owners = new List<GameObject>();
            foreach (MouseEventReceiver receiver in Receivers)
            {
                if (receiver.isActiveAndEnabled && !owners.Contains(receiver.gameObject))
                {
                    owners.Add(receiver.gameObject);
                }
            }

            GameObject best = null;
            int bestOrder = int.MinValue;
            float bestZ = float.MaxValue;
            foreach (GameObject owner in owners)
            {
                foreach (Collider2D col in owner.GetComponentsInChildren<Collider2D>())
                {
                    if (!col.enabled || OwnerOf(col.transform) != owner || !col.OverlapPoint(point))
                    {
                        continue;
                    }

                    int order = SortingOrderOf(col);
                    float z = col.transform.position.z;
                    if (best == null || order > bestOrder || (order == bestOrder && z < bestZ))
                    {
                        best = owner;
                        bestOrder = order;
                        bestZ = z;
                    }
                }
            }

            return best;
        }

        /// <summary>The nearest object, from t up, with an enabled receiver.</summary>
        private static GameObject OwnerOf(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                foreach (MouseEventReceiver receiver in t.GetComponents<MouseEventReceiver>())
                {
                    if (receiver.enabled)
                    {
                        return t.gameObject;
                    }
                }
            }

            return null;
        }

        private static int SortingOrderOf(Collider2D col)
        {
            SpriteRenderer sr = col.GetComponent<SpriteRenderer>();
            if (sr == null)
            {
                sr = col.GetComponentInChildren<SpriteRenderer>();
            }

            return sr != null ? sr.sortingOrder : int.MinValue;
        }

        private static void Send(GameObject target, MouseEventType type)
        {
            foreach (MouseEventReceiver receiver in target.GetComponents<MouseEventReceiver>())
            {
                if (receiver != null && receiver.isActiveAndEnabled)
                {
                    receiver.RaiseMouseEvent(type);
                }
            }
        }
    }
}
