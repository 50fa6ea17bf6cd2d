// Stand-in for Unity's cameras, renderers, sprites, textures and materials (data only, nothing is
// drawn), written for this project; not Unity's code.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5f;

        /// <summary>First enabled active camera tagged MainCamera, else the first enabled active camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Engine.All<Camera>())
                {
                    if (!c.enabled || c.gameObject.IsAsset || !c.gameObject.activeInHierarchy) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float aspect => (float)Screen.width / Screen.height;

        // Orthographic projection looking down +z (camera rotation ignored); screen z = distance from the camera.
        float UnitsPerPixel => 2f * m_OrthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (screen.x - Screen.width / 2f) * UnitsPerPixel,
                               c.y + (screen.y - Screen.height / 2f) * UnitsPerPixel,
                               c.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 c = transform.position;
            return new Vector3((world.x - c.x) / UnitsPerPixel + Screen.width / 2f,
                               (world.y - c.y) / UnitsPerPixel + Screen.height / 2f,
                               world.z - c.z);
        }
    }

    public class Renderer : Component
    {
        static readonly List<string> sortingLayers = new List<string> { "Default" };

        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingLayer;
        [SerializeField] int m_SortingOrder;
        [SerializeField] Material m_Material;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        /// <summary>Layer ids are handed out by name as they are first used ("Default" is 0).</summary>
        public int sortingLayerID
        {
            get => m_SortingLayer;
            set => m_SortingLayer = value >= 0 && value < sortingLayers.Count ? value : 0;
        }

        public string sortingLayerName
        {
            get => sortingLayers[m_SortingLayer];
            set
            {
                int i = sortingLayers.IndexOf(value ?? "Default");
                if (i < 0) { sortingLayers.Add(value); i = sortingLayers.Count - 1; }
                m_SortingLayer = i;
            }
        }

        /// <summary>This renderer's own material (made on first use).</summary>
        public Material material
        {
            get => m_Material ??= new Material { name = name + " (Instance)" };
            set => m_Material = value;
        }

        /// <summary>World box: the collider's if there is one, else the scale as a unit box.</summary>
        public virtual Bounds bounds
        {
            get
            {
                Collider2D col = GetComponent<Collider2D>();
                if (col != null) return col.bounds;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }

        /// <summary>The sprite's box scaled and placed by the transform (rotation ignored).</summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null) return base.bounds;
                Bounds b = m_Sprite.bounds;
                Vector3 s = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(s, b.center);
                return new Bounds(center, new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), 0));
            }
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        Rect rect;
        Vector2 pivot;          // in pixels
        float pixelsPerUnit;

        /// <summary>Local box in units, from the rect size, pixels per unit and pivot.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0);
                return new Bounds(center, size);
            }
        }

        /// <summary>pivot is relative (0..1) as in Unity; the rect must lie inside the texture.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) throw new System.ArgumentNullException(nameof(texture));
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new System.ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height
                                                   + ") from a " + texture.width + "x" + texture.height + " texture.");
            return new Sprite
            {
                name = texture.name,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }
}
