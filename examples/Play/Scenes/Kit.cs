using System;
using System.Reflection;
using EduUtils.Common;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using UnityStandIn;

namespace Play.Scenes
{
    /// <summary>
    /// What the scene builders share: objects, blank sprites, colliders, clips, prefabs, and
    /// serialized fields set as the Unity editor would.
    /// </summary>
    public static class Kit
    {
        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>Adds a component and sets its serialized fields, given as name, value pairs.</summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            T component = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
            return component;
        }

        /// <summary>Sets a field (private ones of base classes too) or property by name.</summary>
        public static void Set(object target, string name, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, flags);
                if (field != null)
                {
                    field.SetValue(target, Convert(value, field.FieldType));
                    return;
                }
                PropertyInfo property = type.GetProperty(name, flags);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(value, property.PropertyType));
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + name);
        }

        private static object Convert(object value, Type type)
        {
            if (value is Array array && type.IsArray && !type.IsInstanceOfType(value))
            {
                Array converted = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) converted.SetValue(Convert(array.GetValue(i), type.GetElementType()), i);
                return converted;
            }
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (value is Component c && type == typeof(GameObject)) return c.gameObject;
            if (value is Component c2 && typeof(Component).IsAssignableFrom(type) && !type.IsInstanceOfType(value)) return c2.GetComponent(type);
            if (value != null && type.IsGenericType && !type.IsInstanceOfType(value) && value is System.Collections.IEnumerable items)
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            return value;
        }

        /// <summary>A blank sprite of the given size in world units.</summary>
        public static SpriteRenderer Sprite(GameObject go, float width = 1, float height = 1, Color? color = null, int order = 0)
        {
            SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
            int w = Mathf.RoundToInt(width * 100), h = Mathf.RoundToInt(height * 100);
            renderer.sprite = UnityEngine.Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
            renderer.sprite.name = go.name;
            renderer.color = color ?? Color.white;
            renderer.sortingOrder = order;
            return renderer;
        }

        public static BoxCollider2D Box(GameObject go, float width = 1, float height = 1, bool trigger = false)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>A clip with a name and a length, at 1000 samples a second.</summary>
        public static AudioClip Clip(string name, float seconds = 0.5f) =>
            AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

        /// <summary>The scene's orthographic camera with EDUCam.</summary>
        public static Camera Camera(float size = 5, float x = 0, float y = 0)
        {
            GameObject go = Obj("Main Camera", null, x, y);
            go.transform.position = new Vector3(x, y, -10);
            go.tag = "MainCamera";
            Camera camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = size;
            go.AddComponent<EDUCam>();
            return camera;
        }

        /// <summary>Keeps the object as a prefab: it does not run, its copies do.</summary>
        public static T Prefab<T>(T obj) where T : UnityEngine.Object
        {
            Engine.MarkPrefab(obj as GameObject ?? (obj as Component).gameObject);
            return obj;
        }

        /// <summary>An ObjectSequence whose children are frames with the given names.</summary>
        public static ObjectSequence Sequence(string name, GameObject parent, float x, float y, params string[] frames)
        {
            GameObject go = Obj(name, parent, x, y);
            foreach (string frame in frames) Sprite(Obj(frame, go));
            return go.AddComponent<ObjectSequence>();
        }

        /// <summary>A particle effect prefab that destroys itself when it has played.</summary>
        public static ParticleSystemCleaner Effect(string name, float seconds = 0.5f)
        {
            GameObject go = Obj(name);
            ParticleSystem.MainModule main = go.AddComponent<ParticleSystem>().main;
            main.duration = seconds;
            return Prefab(go.AddComponent<ParticleSystemCleaner>());
        }
    
        /// <summary>The juice games' glass, empty, with a juice colour a tube.</summary>
        public static GlassController Glass(Color[] juiceColors)
        {
            GameObject glass = Obj("Glass", null, 5, -2.5f);
            Sprite(glass, 2, 3, null, 1);
            GameObject juice = Obj("Juice", glass);
            SpriteRenderer juiceRenderer = Sprite(juice, 1.8f, 2.8f, null, 2);
            juice.transform.localScale = new Vector3(1, 0, 1);
            return Add<GlassController>(glass, "juice", juiceRenderer, "juiceColors", juiceColors);
        }

        /// <summary>The lives display: one icon a life, in a row at the top left.</summary>
        public static LifeHUD Lives(int count)
        {
            GameObject hud = Obj("Lives", null, -8, 4.3f);
            for (int i = 0; i < count; i++) Sprite(Obj("life" + (i + 1), hud, i * 0.8f, 0), 0.6f, 0.6f, Color.red, 10);
            return hud.AddComponent<LifeHUD>();
        }
    }
}
